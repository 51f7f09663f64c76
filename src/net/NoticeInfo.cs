namespace net
{
	[System.Serializable]
	public class NoticeInfo
	{
	}
}
