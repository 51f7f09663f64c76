using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonResourceLoadObj : MonoBehaviour
{
	private Texture m_failed_tex;

	private static CommonResourceLoadObj s_inst = null;
	public static CommonResourceLoadObj GetInstance()
	{
		if (s_inst == null)
		{
			s_inst = ss_uo.GetInstance<CommonResourceLoadObj>("ResourceLoadObj");
		}
		return s_inst;
	}
	public static CommonResourceLoadObj Instance
	{
		get
		{
			return GetInstance();
		}
	}

	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// Texture用
	private List<LoadTexQueue> m_tex_queue = new List<LoadTexQueue>();
	private bool m_loading_tex = false;
	private class LoadTexQueue
	{
		public string Path;
		public UITexture Tex;
		public bool IsBin;
		public bool IsDec;
		public TextureFormat Format = TextureFormat.RGBA32;

		public LoadTexQueue(string path, UITexture uit, bool is_bin, bool is_dec, TextureFormat format)
		{
			Path = path;
			Tex = uit;
			IsBin = is_bin;
			IsDec = is_dec;
			Format = format;
		}
	}
	private IEnumerator LoadTexFromQueue(string path, UITexture uit, bool is_bin, bool is_dec, TextureFormat format)
	{
		// このCoroutineが呼ばれたらキューに入れる(ここはすぐ)
		m_tex_queue.Add(new LoadTexQueue(path, uit, is_bin, is_dec, format));

		// 他のテクスチャロード中なら一旦抜ける
		if (m_loading_tex)
		{
			yield break;
		}

		m_loading_tex = true;
		// 前頭からキューを見ていく
		while (true)
		{
			LoadTexQueue queue = m_tex_queue[0];

			// Texture1個をロード
			if (queue.IsBin) queue.Tex.mainTexture = CommonResourceLoad.LoadTextureBin(queue.Path, null, queue.IsDec, queue.Format);
			else queue.Tex.mainTexture = CommonResourceLoad.LoadTexture(queue.Path, null);
			if (queue.Tex.mainTexture == null && m_failed_tex != null) queue.Tex.mainTexture = m_failed_tex;
			m_tex_queue.Remove(queue);

			// 1フレーム待って次行っていいかな
			yield return null;

			if (m_tex_queue.Count == 0) break;
		}
		m_loading_tex = false;
	}
	// UITextureへのLoadはこっちに投げる
	public void LoadTextureQueue(string path, UITexture uit, bool is_bin, bool is_dec = false, TextureFormat format = TextureFormat.ARGB32)
	{
		StartCoroutine(LoadTexFromQueue(path, uit, is_bin, is_dec, format));
	}

	// 置き換えロード用Texture
	public void SetFailedTexture(Texture tex)
	{
		m_failed_tex = tex;
	}

	// Texture1枚ロード中？
	public bool IsLoadingTex()
	{
		return m_loading_tex;
	}

	// 何らかのロード中？
	public bool IsBusy()
	{
		return m_loading_tex
			;
	}
}
