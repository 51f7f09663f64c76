namespace net
{
	[System.Serializable]
	public class OtherProfileInfo
	{
	}
}
