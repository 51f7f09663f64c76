namespace net
{
	[System.Serializable]
	public class MasterTeamName
	{
	}
}
