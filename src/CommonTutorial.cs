using UnityEngine;
using System;

[Serializable]
public class CommonTutorialPageData
{
	public Texture2D Tex;
	public string Msg = string.Empty;
}
public class CommonTutorial : MonoBehaviour
{
	public bool PlayOnStart = true;

	public GameObject Root;

	public UILabel LabelMsg;

	public UISprite SpriteMsgNext;
	public UIButton ButtonNext;
	public UIButton ButtonBack;
	public UIButton ButtonFinish;

	public UITexture TexMain;

	private CommonTutorialPageData[] m_page_array;

	private CommonTutorialPageData m_page;
	public CommonTutorialPageData Page
	{
		get { return m_page; }
	}
	private int m_page_num;
	public int PageNum
	{
		get { return m_page_num; }
	}

	private Action m_end_callback;

	private ss_SystemSound m_sound;

	private void Awake()
	{
		m_sound = ss_uo.GetSound();
	}

	private void Start()
	{
		if (PlayOnStart)
		{
			Play(null);
		}
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
	}

	private void LateUpdate()
	{
	}

	public void Play(CommonTutorialPageData[] array = null, Action func = null)
	{
		Root.SetActive(true);

		m_page_array = array;

		m_end_callback = func;

		Setup(0);
	}

	private bool Setup(int page)
	{
		bool is_last = false;

		if (m_page_array == null)
		{
			is_last = true;
			page = 0;
			m_page = null;
		}
		else if (page >= 0 && page < m_page_array.Length)
		{
			CommonTutorialPageData info = m_page_array[page];

			if (info.Tex != null)
			{
				TexMain.mainTexture = info.Tex;
				TexMain.MakePixelPerfect();
			}

			if (!string.IsNullOrEmpty(info.Msg))
			{
				LabelMsg.text = info.Msg;
			}

			is_last = page >= (m_page_array.Length - 1);

			m_page = info;
		}
		else
		{
			return false;
		}

		ButtonBack.gameObject.SetActive(page != 0);
		ButtonNext.gameObject.SetActive(!is_last);
		ButtonFinish.gameObject.SetActive(is_last);

		SpriteMsgNext.gameObject.SetActive(!is_last);

		m_page_num = page;

		return true;
	}

	private void Finish()
	{
		Root.SetActive(false);

		if (m_end_callback != null)
		{
			m_end_callback();
		}
	}

	public bool IsBusy()
	{
		return Root.activeSelf;
	}

	public void PushBack()
	{
		Setup(m_page_num - 1);
		m_sound.PlaySe("SE_CANCEL");
	}
	public void PushNext()
	{
		Setup(m_page_num + 1);
		m_sound.PlaySe("SE_TAP");
	}
	public void PushFInish()
	{
		Finish();
		m_sound.PlaySe("SE_OK");
	}
}
