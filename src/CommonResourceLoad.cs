using UnityEngine;
using System;
using sspackage;

public class CommonResourceLoad
{
	private static AssetBundle bgmAssetBundle = null;

	// Texture用ローダーオプション付き
	public static Texture LoadTextureBin(
		string path,
		UITexture uit = null,
		bool is_dec = false,
		TextureFormat format = TextureFormat.RGBA32
		)
	{
		if (uit != null)
		{
			// UITextureにセットするなら、queue入れて終わり
			CommonResourceLoadObj.Instance.LoadTextureQueue(path, uit, true, is_dec, format);
			return null;
		}

		TextAsset texture_bin = null;
		if (AssetBundleResource.IsEnable())
		{
			// AssetBundleから読み込み
			string[] _path = path.Split('/');
			if (_path.Length >= 2) texture_bin = AssetBundleResource.GetTextAsset(_path[0], _path[1]);
			else texture_bin = AssetBundleResource.GetTextAsset("test", path);
		}
		else
		{
			// Resourcesから読み込み
			texture_bin = Resources.Load(path) as TextAsset;
		}
		if (texture_bin != null)
		{
			byte[] bin = texture_bin.bytes;
			if (is_dec)
			{
				sspackage_CryptoHelper crypto = new sspackage_CryptoHelper();
				bin = crypto.Decrypt(texture_bin.bytes);
			}

			Texture2D texture = new Texture2D(1, 1, format, false);
			texture.LoadImage(bin);

			return texture;
		}

		return null;
	}

	// キャラやIF全般などはパックされないのでこちら
	public static Texture LoadTexture(string path, UITexture uit = null)
	{
		if (uit != null)
		{
			// UITextureにセットするなら、queue入れて終わり
			CommonResourceLoadObj.Instance.LoadTextureQueue(path, uit, false);
			return null;
		}

		Texture texture = null;

		if (AssetBundleResource.IsEnable())
		{
			string[] _path = path.Split('/');
			if (_path.Length >= 2)
				texture = AssetBundleResource.GetTexture(_path[0], _path[1]);
		}
		else
		{
			texture = Resources.Load(path) as Texture;
		}

		return texture;
	}

	// CardIcon(キャラ顔アイコン)
	public static Texture LoadTextureIcon(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;

		return LoadTexture("CardIcon/" + path, uit);
	}

	// Character(キャラ全身絵)
	public static Texture LoadTextureWhole(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("Character/" + path, uit, true, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/Character/" + path, uit, true, TextureFormat.RGBA32);
	}

	// Card(サポートカード)
	public static Texture LoadTextureCard(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("Card/" + path, uit, true, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/Card/" + path, uit, true, TextureFormat.RGBA32);
	}

	// CardSmall(キャラ顔アイコン小さいやつ)
	public static Texture LoadTextureCardSmall(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;

		return LoadTexture("CardSmall/" + path, uit);
	}

	// MakingBg(育成マップ背景)
	public static Texture LoadTextureMakingBg(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("Making/" + path, null, false, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/MakingBg/" + path, null, false, TextureFormat.RGBA32);
	}

	// MakingName(育成マップ名前)
	public static Texture LoadTextureMakingName(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("Making/" + path, null, false, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/MakingName/" + path, null, false, TextureFormat.RGBA32);
	}

	// アイテム(EtcIcon)
	public static Texture LoadTextureItemIcon(string item_id)
	{
		if (string.IsNullOrEmpty(item_id)) return null;

		// MasterUsertokenUtil のコードと対応させる
		switch (item_id)
		{
			case "itm_agepo":
				item_id = "ageageCoin";
				break;
			case "itm_freejewel":
			case "itm_jewel":
				item_id = "freeJewel";
				break;
			case "itm_payjewel":
				item_id = "payJewel";
				break;
		}

		if (AssetBundleResource.IsEnable())
		{
			return AssetBundleResource.GetTexture(
				"EtcIcon",
				item_id
				);
		}
		else
		{
			return Resources.Load(
				"EtcIcon/" + item_id
				) as Texture;
		}
	}

	// ギャラリーのアイコン(GalleryIcon)
	public static Texture LoadTextureGalleryIcon(string path)
	{
		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("GalleryIcon/" + path, null, false, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/GalleryIcon/" + path, null, false, TextureFormat.RGBA32);
	}

	// IdolRank(IDOLレベルのアイコン)
	public static Texture LoadTextureIdolRank(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
		{
			return AssetBundleResource.GetTexture(
				"IdolRank",
				path
				);
		}
		else
		{
			return Resources.Load(
				"IdolRank/" + path
				) as Texture;
		}
	}

	// リズムゲーム背景
	public static Texture LoadTextureRhythmBg(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;
		if (AssetBundleResource.IsEnable())
		{
			if (uit != null)
				return LoadTextureBin("RhythmBg/" + path, uit, false, TextureFormat.RGBA32);
			else
				return LoadTextureBin("RhythmBg/" + path, uit, false, TextureFormat.RGBA32);
		}
		else
		{
			if (uit != null)
				return LoadTextureBin("TextureBin/RhythmBg/" + path, uit, false, TextureFormat.RGBA32);
			else
				return LoadTextureBin("TextureBin/RhythmBg/" + path, uit, false, TextureFormat.RGBA32);
		}
	}

	// リズムゲーム曲名
	public static Texture LoadTextureRhythmSoundTitle(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("SoundTitle/" + path, uit, false, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/SoundTitle/" + path, uit, false, TextureFormat.RGBA32);
	}

	// Story選択デモ画像
	public static Texture LoadTextureBanner(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;
		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("Banner/" + path, uit, false, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/Banner/" + path, uit, false, TextureFormat.RGBA32);
	}

	// 歌ってみた
	public static AudioClip LoadVoice(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
		{
			return AssetBundleResource.GetAudioClip("SoundVoice", path);
		}
		else
		{
			return Resources.Load("Sound/Voice/" + path) as AudioClip;
		}
	}

	// 歌ってみた キャラ名＆何番目か指定
	public static AudioClip LoadVoiceChara(int chara_id, int id)
	{
		return LoadVoice("VO_" + chara_id.ToString("0000") + "_" + id.ToString("00"));
	}

	// リズムゲーム BGM
	public static AudioClip LoadBgmRhythm(int bgm_no)
	{
		if (AssetBundleResource.IsEnable())
		{
			if (bgmAssetBundle != null)			UnloadBgmRhythm(true);

			TextAsset bin = AssetBundleResource.GetTextAsset("RhythmBgm" + bgm_no.ToString("d02"), "bgm_" + bgm_no.ToString("d02"));
			sspackage_CryptoHelper crypto = new sspackage_CryptoHelper();
			byte[] data = crypto.Decrypt(bin.bytes);
			bgmAssetBundle = AssetBundle.LoadFromMemory(data);
			string [] name = bgmAssetBundle.GetAllAssetNames();
			AudioClip clip = bgmAssetBundle.LoadAsset(name[0]) as AudioClip;
			return (clip);

		}
		else
		{

			return Resources.Load("RhythmBgm/BGM_" + bgm_no.ToString("d02")) as AudioClip;
		}
	}

	public static void UnloadBgmRhythm(bool unloadAllLoadedObjects = false)
	{
		if(bgmAssetBundle != null)
		{
			bgmAssetBundle.Unload(unloadAllLoadedObjects);
			bgmAssetBundle = null;
		}
	}

	// リズムゲーム譜面
	public static TextAsset LoadTextRhythmScore(int bgm_no, string file)
	{
		if (string.IsNullOrEmpty(file)) return null;

		if (AssetBundleResource.IsEnable())
		{
			return AssetBundleResource.GetTextAsset("RhythmScore", file);
		}
		else
		{
			return Resources.Load("RhythmScore/Music" + bgm_no.ToString("d02") + "/" + file) as TextAsset;
		}
	}

	// ギャラリー アートワーク
	public static Texture LoadTextureGalleryArt(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;
		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("GalleryArt/" + path, uit, true, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/GalleryArt/" + path, uit, true, TextureFormat.RGBA32);
	}

	// ギャラリー サムネイル
	public static Texture LoadTextureGalleryThumbnail(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("GalleryThumbnail/" + path, uit, false, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/GalleryThumbnail/" + path, uit, false, TextureFormat.RGBA32);
	}

	// ログインボーナス背景
	public static Texture LoadTextureLoginBonusBg(string path, UITexture uit = null)
	{
		if (string.IsNullOrEmpty(path)) return null;

		if (AssetBundleResource.IsEnable())
			return LoadTextureBin("LoginBonusBg/" + path, uit, false, TextureFormat.RGBA32);
		else
			return LoadTextureBin("TextureBin/LoginBonusBg/" + path, uit, false, TextureFormat.RGBA32);
	}
}
