namespace net
{
	[System.Serializable]
	public class MasterLoginBonusReward
	{
	}
}
