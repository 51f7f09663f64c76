// Stand-in for the download plug-in's AssetBundleVersion: the date the bundles were built, read from the version file.
using System;
using System.Globalization;
using UnityEngine;

public class AssetBundleVersion
{
	public DateTime Date;

	/// <summary>
	/// Reads the date from the version file's text; a missing or blank file gives DateTime.MinValue.
	/// </summary>
	public static AssetBundleVersion Create(TextAsset asset)
	{
		AssetBundleVersion ver = new AssetBundleVersion();
		if (asset != null)
		{
			DateTime.TryParse(asset.text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out ver.Date);
		}
		return ver;
	}
}
