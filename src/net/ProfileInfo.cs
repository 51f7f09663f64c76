namespace net
{
	[System.Serializable]
	public class ProfileInfo
	{
	}
}
