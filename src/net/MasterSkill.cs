namespace net
{
	[System.Serializable]
	public class MasterSkill
	{
	}
}
