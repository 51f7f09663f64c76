using UnityEngine;

/// <summary>
/// Called from animation events: plays the SE named in SeName.
/// </summary>
public class ss_NguiAnimHelper : MonoBehaviour
{
	public string SeName = string.Empty;

	public void PlaySe()
	{
		ss_uo.GetSound().PlaySe(SeName);
	}
}
