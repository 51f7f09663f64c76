namespace net
{
	[System.Serializable]
	public class MasterPuzzleItemDrop
	{
	}
}
