namespace net
{
	[System.Serializable]
	public class MasterTitle
	{
	}
}
