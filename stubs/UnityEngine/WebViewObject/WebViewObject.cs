// Stand-in for the web view plug-in: pages are fetched over WWW but not shown.
using System.Collections;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);

	Callback m_callback;
	Callback m_onError;
	Callback m_onLoaded;

	/// <summary>
	/// cb gets the messages of the page, err its load errors (cb when err is not given), ld the
	/// address of each page loaded.
	/// </summary>
	public void Init(Callback cb = null, bool transparent = false, string ua = "", Callback err = null, Callback ld = null)
	{
		m_callback = cb;
		m_onError = err ?? cb;
		m_onLoaded = ld;
	}

	public void LoadURL(string url)
	{
		StartCoroutine(Load(url));
	}

	IEnumerator Load(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		string error = www.error;
		www.Dispose();

		Debug.Log("WebViewObject: " + url + (string.IsNullOrEmpty(error) ? " loaded" : " failed: " + error));
		if (!string.IsNullOrEmpty(error))
		{
			if (m_onError != null)
			{
				m_onError(error);
			}
		}
		else if (m_onLoaded != null)
		{
			m_onLoaded(url);
		}
	}

	// Nothing is drawn, so visibility and margins change nothing.
	public void SetVisibility(bool v)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}
}
