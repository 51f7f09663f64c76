namespace net
{
	[System.Serializable]
	public class MasterMessage
	{
	}
}
