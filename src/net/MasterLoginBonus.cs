namespace net
{
	[System.Serializable]
	public class MasterLoginBonus
	{
	}
}
