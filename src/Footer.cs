using UnityEngine;
using System.Collections;
using net;
using System;

public class Footer : MonoBehaviour
{
	private static Footer _Instance = null;
	public static Footer Instance
	{
		get
		{
			if (_Instance == null)
			{
				Footer footer = GameObject.FindObjectOfType<Footer>();
				if (footer)
				{
					footer.transform.GetChild(0).gameObject.SetActive(false);
					_Instance = footer;
				}
				else
				{
					UnityEngine.Object prefab = Resources.Load("IF_Common/Footer");
					if (prefab != null)
					{
						GameObject obj = Instantiate(prefab) as GameObject;
						obj.name = "Footer";
						obj.transform.SetParent(ss_uo.GetRootSystem2D().transform, false);
						obj.transform.GetChild(0).gameObject.SetActive(false);
						_Instance = obj.GetComponent<Footer>();
					}
				}
			}
			return _Instance;
		}
	}

	private ss_SceneManager m_scene_mana;

	private Transform FrameObj;

	private bool SceneMove = false;
	private bool Opened = false;

	private int StoryNewCnt = 0;

	public float SlidePos = 100.0f;
	public float SlideTime = 0.2f;

	public void Open(bool button_enable = true)
	{
		if (!Opened)
		{
			if (m_scene_mana == null)
			{
				m_scene_mana = GameObject.FindObjectOfType<ss_SceneManager>();
			}

			if (FrameObj == null)
			{
				FrameObj = transform.GetChild(0);
			}

			Vector3 pos;
			pos = FrameObj.localPosition;
			pos.y = Common.CalcAnchorPos(transform.parent.GetComponent<UIRoot>(), pos.y);
			FrameObj.localPosition = pos;

			Opened = true;
		}

		UpdateData();
		RewriteDataInfo();

		FrameObj.GetComponent<TweenPosition>().enabled = false;

		SetButtonEnable(button_enable);
		FrameObj.gameObject.SetActive(true);

		SceneMove = false;
	}

	private void UpdateData()
	{
		if (Logined.Instance.IsLogined)
		{
			StoryNewCnt = 0;
			var data = WebMasterData.Instance.Master;
			if (data != null && data.masterStage != null)
			{
				for (int i = 0; i < UserPrefs.Instance.User.StoryInfo.Count; i++)
				{
					var story = UserPrefs.Instance.User.StoryInfo[i];
					string id = story.storyId;
					if (!string.IsNullOrEmpty(id) && story.state == 1)
					{
						var info = data.masterStage.Find(a => a.id == id);
						if (info != null)
						{
							if (info.data_type == 0) continue;

							bool count_up = false;
							switch (info.category)
							{
								case 1: // メインストーリー
									count_up = true;
									break;
								case 2: // 週間ストーリー
									if (info.condition_week == 0)
									{
										if (HomeEvent.GetSubScenario(info) == HomeEvent.SubScenarioT.Open)
										{
											count_up = true;
										}
									}
									else
									{
										if (HomeEvent.GetWeeklyQuest(info) == HomeEvent.WeeklyQuestT.MatchDay)
										{
											count_up = true;
										}
									}
									break;
								case 3: // イベントストーリー
									if (HomeEvent.GetEventTimeRange(info) == HomeEvent.TimeRangeT.Open)
									{
										count_up = true;
									}
									break;
							}
							if (count_up)
							{
								StoryNewCnt++;
							}
						}
						else
						{
							UnityEngine.MonoBehaviour.print("masterStage: id=" + id + " NotFind!");
						}
					}
				}
			}
		}
		else
		{
			StoryNewCnt = 22;
		}
	}

	private void RewriteDataInfo()
	{
		Transform label = FrameObj.GetChild(0).GetChild(2).GetChild(0);
		Transform sprite = FrameObj.GetChild(0).GetChild(2).GetChild(1);

		label.gameObject.SetActive(false);
		sprite.gameObject.SetActive(false);

		if (StoryNewCnt > 0)
		{
			label.gameObject.SetActive(true);
			sprite.gameObject.SetActive(true);
			sprite.GetChild(0).GetChild(0).GetComponent<UILabel>().text = StoryNewCnt.ToString();
		}
	}

	public void Close()
	{
		if (Opened)
		{
			FrameObj.gameObject.SetActive(false);
		}
	}

	public void SetActive(bool active)
	{
		FrameObj.gameObject.SetActive(active);
	}

	public void SetButtonEnable(bool enable)
	{
		Transform parent = FrameObj.GetChild(0);
		for (int i = 0; i < parent.childCount; i++)
		{
			GameObject obj = parent.GetChild(i).gameObject;
			obj.GetComponent<BoxCollider>().enabled = enable;
		}
	}

	public void SlideOut()
	{
		TweenPosition tween = FrameObj.GetComponent<TweenPosition>();

		tween.enabled = true;
		tween.from = FrameObj.localPosition;
		tween.to = FrameObj.localPosition - new Vector3(0.0f, SlidePos, 0.0f);
		tween.duration = SlideTime;
		tween.ResetToBeginning();
	}

	public void SlideIn()
	{
		TweenPosition tween = FrameObj.GetComponent<TweenPosition>();

		tween.enabled = true;
		tween.from = FrameObj.localPosition;
		tween.to = FrameObj.localPosition + new Vector3(0.0f, SlidePos, 0.0f);
		tween.duration = SlideTime;
		tween.ResetToBeginning();
	}

	// シーン遷移
	private IEnumerator ExitScene(NextScene next_scene)
	{
		SceneMove = true;

		if (m_exit_callback != null)
		{
			m_exit_callback();

			while (m_exit_callback_wait)
			{
				yield return null;
			}

			m_exit_callback = null;
		}

		ss_uo.Fade();
		while (ss_uo.IsFade())
		{
			yield return null;
		}
		Header.Instance.Close();
		Footer.Instance.Close();

		switch (next_scene)
		{
			case NextScene.Home:
				ss_uo.GetSound().PlayBgm("MENU", false);
				if (m_scene_mana)
				{
					m_scene_mana.LoadSceneRoot("Home");
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("Home");
				}
				break;
			case NextScene.Team:
				ss_uo.GetSound().PlayBgm("MENU", false);
				if(m_scene_mana)
				{
					m_scene_mana.LoadSceneRoot("CharaMenu");
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("CharaMenu");
				}
				break;
			case NextScene.Scenario:
				ss_uo.GetSound().PlayBgm("MENU", false);
				StoryMain.FromHomeEvent = false;
				StoryMain.FromHomeEventId = string.Empty;
				if (m_scene_mana)
				{
					m_scene_mana.LoadSceneRoot("StorySelect");
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("StorySelect");
				}
				break;
			case NextScene.Gacha:
				ss_uo.GetSound().PlayBgm("GACHA", false);
				if (m_scene_mana)
				{
					m_scene_mana.LoadSceneRoot("GachaMenu");
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("GachaMenu");
				}
				break;
			case NextScene.Shop:
				ss_uo.GetSound().PlayBgm("MENU", false);
				if (m_scene_mana)
				{
					m_scene_mana.LoadSceneRoot("Shop");
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
				}
				break;
		}
	}

	private Action m_exit_callback;
	private bool m_exit_callback_wait = false;
	// シーンからのコールバック登録
	public void SetExitCallback(Action func)
	{
		m_exit_callback = func;
		m_exit_callback_wait = true;
	}
	// シーンからのコールバック解除
	public void DisableExitCallbackWait()
	{
		m_exit_callback = null;
		m_exit_callback_wait = false;
	}

	private enum NextScene
	{
		Home,
		Team,
		Scenario,
		Gacha,
		Shop,
	}

	public void OnClickHomeButton()
	{
		if (!SceneMove)
		{
			if(m_scene_mana==null || m_scene_mana.GetCurrentScene() != "Home")
			{
				ss_uo.GetSound().PlaySe("SE_TAP");
				StartCoroutine(ExitScene(NextScene.Home));
			}
		}
	}
	public void OnClickTeamButton()
	{
		if (!SceneMove)
		{
			if (m_scene_mana == null || m_scene_mana.GetCurrentScene() != "CharaMenu")
			{
				ss_uo.GetSound().PlaySe("SE_TAP");
				StartCoroutine(ExitScene(NextScene.Team));
			}
		}
	}
	public void OnClickScenarioButton()
	{
		if (!SceneMove)
		{
			if (m_scene_mana == null || m_scene_mana.GetCurrentScene() != "StorySelect")
			{
				ss_uo.GetSound().PlaySe("SE_TAP");
				StartCoroutine(ExitScene(NextScene.Scenario));
			}
		}
	}
	public void OnClickGachaButton()
	{
		if (!SceneMove)
		{
			if (m_scene_mana == null || m_scene_mana.GetCurrentScene() != "GachaMenu")
			{
				ss_uo.GetSound().PlaySe("SE_TAP");
				StartCoroutine(ExitScene(NextScene.Gacha));
			}
		}
	}
	public void OnClickShopButton()
	{
		if (!SceneMove)
		{
			if (m_scene_mana == null || m_scene_mana.GetCurrentScene() != "Shop")
			{
				ss_uo.GetSound().PlaySe("SE_TAP");
				StartCoroutine(ExitScene(NextScene.Shop));
			}
		}
	}
}
