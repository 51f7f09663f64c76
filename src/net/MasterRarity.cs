namespace net
{
	[System.Serializable]
	public class MasterRarity
	{
	}
}
