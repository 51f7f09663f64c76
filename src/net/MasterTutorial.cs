namespace net
{
	[System.Serializable]
	public class MasterTutorial
	{
	}
}
