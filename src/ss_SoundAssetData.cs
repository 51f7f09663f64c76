public class ss_SoundAssetData
{
}
