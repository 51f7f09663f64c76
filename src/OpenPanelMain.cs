using UnityEngine;

/// <summary>
/// ギャラリーパネル開放
/// </summary>
public class OpenPanelMain : MonoBehaviour
{
	/// <summary>開放するギャラリーID (パズル結果から渡される)</summary>
	public static string GalleryID;
}
