using UnityEngine;

/// <summary>
/// The encrypted assets can't be read in this build: Decrypt gives no bytes, so the load fails as
/// any failed load does.
/// </summary>
public class sspackage_CryptoHelper
{
	public byte[] Decrypt(byte[] data)
	{
		Debug.LogError("sspackage_CryptoHelper: encrypted assets can't be read in this build");
		return new byte[0];
	}
}
