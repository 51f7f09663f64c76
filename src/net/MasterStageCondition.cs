namespace net
{
	[System.Serializable]
	public class MasterStageCondition
	{
	}
}
