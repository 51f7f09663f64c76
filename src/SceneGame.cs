/*
 * Loads each scene in SceneList additively behind the loading screen. Once loading ends, it finds
 * the PazzleManager in PazzleGame, hides the other sub-scenes, closes the loading screen and fades
 * in. Start sets m_load_check and LateUpdate polls it, so this setup runs once. Afterwards,
 * SetSceneActive shows or hides sub-scene roots by name or index.
 */
using UnityEngine;

public class SceneGame : MonoBehaviour
{
	//--引数で渡す値--
	public static string GameId = string.Empty;
	//---------------------

	//Scene間の参照を通す為、ここにリストで制御
	public string[] SceneList;

	private ss_SceneManager m_scene_mana;
	/// <summary>
	/// Set in Start only when a scene manager exists, so LateUpdate's setup runs once and only in
	/// that case.
	/// </summary>
	private bool m_load_check = false;

	private PazzleManager m_pazzle;

	// Use this for initialization
	void Awake ()
	{
		m_scene_mana = FindObjectOfType<ss_SceneManager>();
	}

	void Start()
	{
		if (m_scene_mana != null)
		{
			CommonLoading.Instance.Open(CommonLoading.ScreenType.NORMAL_LOADING);

			foreach (string name in SceneList)
			{
				m_scene_mana.LoadSceneAdditive(name, true);
			}
			m_load_check = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
		if (m_load_check == true)
		{
			if (m_scene_mana.IsLoadingAdditive() == false)
			{
				ss_SceneDataAdditive data = m_scene_mana.GetDataAdditive("PazzleGame");
				for (int i = 0; i < data.Roots.Length; ++i)
				{
					m_pazzle = data.Roots[i].GetComponent<PazzleManager>();
					if (m_pazzle != null)
					{
						break;
					}
				}

				//Rootを非表示
				for (int i = 1; i < SceneList.Length; ++i)
				{
					// Index 0 is never hidden. GameBonusIn and GameResult stay active, but only
					// their root named _main is shown.
					string name = SceneList[i];
					if (!(name.CompareTo("GameBonusIn") == 0 || name.CompareTo("GameResult") == 0))
					{
						m_scene_mana.SetActiveAdditiveRoot(name, false);
						continue;
					}
					ss_SceneDataAdditive temp_data = m_scene_mana.GetDataAdditive(name);
					for (int data_index = 0; data_index < temp_data.Roots.Length; ++data_index)
					{
						GameObject obj = temp_data.Roots[data_index];
						obj.SetActive(obj.name.CompareTo("_main") == 0);
					}
				}
				m_load_check = false;

				CommonLoading.Instance.Close(CommonLoading.ScreenType.NORMAL_LOADING);

				ss_uo.FadeIn();
			}
		}
	}

	public void SetSceneActive(string name, bool active)
	{
		// Names not in SceneList give -1 and are ignored.
		int id = System.Array.IndexOf(SceneList, name);
		if (id >= 0)
		{
			//結果シーンのScene表示時にスコア表示を開始
			if (name.CompareTo("GameResult") == 0)
			{
				SceneGameResult game_result = FindObjectOfType<SceneGameResult>();
				game_result.StartResult();
			}
			SetSceneActive(id, active);
		}
	}

	public void SetSceneActive(int index, bool active)
	{
		if (index >= 0 && index < SceneList.Length)
		{
			m_scene_mana.SetActiveAdditiveRoot(SceneList[index], active);
		}
	}

	public void Release()
	{
		m_pazzle.Release();
	}

	/// <summary>
	/// True only when logged in and a GameId has been set.
	/// </summary>
	public static bool IsServerConnect()
	{
		return Logined.Instance.IsLogined && !string.IsNullOrEmpty(GameId);
	}
}
