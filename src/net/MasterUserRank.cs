namespace net
{
	[System.Serializable]
	public class MasterUserRank
	{
	}
}
