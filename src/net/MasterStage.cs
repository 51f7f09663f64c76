namespace net
{
	[System.Serializable]
	public class MasterStage
	{
	}
}
