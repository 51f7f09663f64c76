namespace net
{
	[System.Serializable]
	public class MasterPurchase
	{
	}
}
