/*
 * Static helpers that ask the AssetBundleLoader singleton for a named file in a bundle and cast
 * the result to text, texture or audio, giving null when the cast fails. Image bytes stored as a
 * text asset are decoded into a new texture.
 */
using UnityEngine;

//AssetBundleからファイルを取り出す簡易関数集
public class AssetBundleResource : MonoBehaviour {
    //テキストアセットを取得する
    public static TextAsset GetTextAsset(string bundle_name, string file_name)
    {
        return AssetBundleLoader.Instance.Load(bundle_name, file_name) as TextAsset;
    }

    //文字列を取得する
    public static string GetStringAsset(string bundle_name, string file_name)
    {
        TextAsset textAsset = GetTextAsset(bundle_name, file_name);
        if (textAsset != null)
        {
            // Yields the text content of the asset.
            return textAsset.ToString();
        }
        else
        {
            return null;
        }
    }
    //テクスチャを取得する
    public static Texture2D GetTexture(string bundle_name, string file_name)
    {
        return AssetBundleLoader.Instance.Load(bundle_name, file_name) as Texture2D;
    }

    //テクスチャをTextAssetから取得する
    public static Texture2D GetTextureBin(string bundle_name, string file_name, int tx, int ty)
    {
        TextAsset textAsset = GetTextAsset(bundle_name, file_name);
        
        return AssetBundleResource.CreateTexture(textAsset, tx, ty);
    }

    public static Texture2D CreateTexture(TextAsset bin, int tx, int ty)
    {
        if (bin != null)
        {
            Texture2D texture = new Texture2D(tx, ty, TextureFormat.RGBA32, false);
            // LoadImage resizes the texture to the decoded image, so tx and ty only set its size
            // before decoding.
            texture.LoadImage(bin.bytes);
            return texture;
        }
        // A missing or non-text asset reaches callers as null.
        return null;

    }

    //オーディオを取得する
    public static AudioClip GetAudioClip(string bundle_name, string file_name)
    {
        return AssetBundleLoader.Instance.Load(bundle_name, file_name) as AudioClip;
    }
    public static bool IsEnable()
    {
        // Reports whether the loader has finished.
        return ( AssetBundleLoader.GetInstance().IsFinish());
    }
}
