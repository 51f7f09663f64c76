namespace net
{
	[System.Serializable]
	public class PresentInfo
	{
	}
}
