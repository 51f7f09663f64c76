/// <summary>
/// One voice entry of ss_SoundLoader: the clip number loaded per character and the name it plays by.
/// </summary>
[System.Serializable]
public class ss_SoundAssetData
{
	public int		Id;
	public string	Name;
}
