/*
 * Singleton header bar that holds the player's display data. Instance reuses a Header already in
 * the scene or instantiates the Resources prefab, and keeps its frame (child 0) hidden until Open.
 * Open caches the frame, refreshes Data from UserPrefs when logged in, and writes it into the
 * frame's child widgets by fixed index. StaminaAutoRecovery drives stamina ticks and the
 * full-recovery countdown through RecoveryStamina and DspFullRecoverTime, and the stamina button
 * runs GoShop to fade out and load the shop scene. Call Open before SetActive, SetButtonEnable or
 * the slide methods, because FrameObj is only assigned there.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ヘッダー
/// </summary>
public class Header : MonoBehaviour
{
	static Header _Instance = null;
	public static Header Instance
	{
		get
		{
			// Resolved lazily. Returns null when no Header exists in the scene and the prefab
			// fails to load.
			if(_Instance == null)
			{
				Header obj = FindObjectOfType<Header>();
				if(obj)
				{
					obj.transform.GetChild(0).gameObject.SetActive(false);
					_Instance = obj;
				}
				else
				{
					UnityEngine.Object prefab = Resources.Load("IF_Common/Header");
					if(prefab != null)
					{
						GameObject header = Instantiate(prefab) as GameObject;
						header.name = "Header";
						header.transform.SetParent(ss_uo.GetRootSystem2D().transform, false);
						header.transform.GetChild(0).gameObject.SetActive(false);
						// Only a freshly created header gets InitData; one found in the scene
						// keeps its existing Data.
						_Instance = header.GetComponent<Header>();
						_Instance.InitData();
					}
				}
			}
			return _Instance;
		}
	}

	/** データ情報 */
	public class DataInfoT
	{
		/** プレイヤー名 */
		public string Name = string.Empty;
		/** プレイヤーランク */
		public int Rank = 0;
		/** アイドルランク */
		public string IdolRank = string.Empty;
		/** スタミナ */
		public int Stamina = 0;
		/** 最大スタミナ */
		public int StaminaMax = 0;
		/** 経験値 */
		public int Experience = 0;
		/** 次のレベルまでの経験値 */
		public int ExperienceMax = 0;
		/** Pジュエル */
		public int PayJewel = 0;
		/** Fジュエル */
		public int FreeJewel = 0;
		/** アゲアゲコイン */
		public int AgeageCoin = 0;
	}

	/**
	 * 開く
	 */
	public void Open()
	{
		// Only the first Open caches the scene manager and frame and re-anchors the frame's y.
		// Every call then refreshes data, stops any slide tween, enables the button and shows the
		// frame.
		if(Opened == false)
		{
			//	開いた時に所属するシーンマネージャを取得
			if(m_scene_mana == null)
			{
				m_scene_mana = FindObjectOfType<ss_SceneManager>();
			}

			//	フレームオブジェクトの位置を画面サイズの位置に再設定
			if(FrameObj == null)
			{
				FrameObj = transform.GetChild(0);
			}
			Vector3 pos = FrameObj.localPosition;
			pos.y = Common.CalcAnchorPos(transform.parent.GetComponent<UIRoot>(), pos.y);
			FrameObj.localPosition = pos;

			//	開いているのを覚えておく
			Opened = true;
		}
		//	ユーザデータ更新
		UpdateData();
		//	データ情報更新
		RewriteDataInfo();
		//	スライドアニメーション停止
		FrameObj.GetComponent<TweenPosition>().enabled = false;
		//	ボタン押せるように
		SetButtonEnable(true);
		//	開く
		FrameObj.gameObject.SetActive(true);
		//	シーン遷移中ではない
		SceneMove = false;
	}

	private void UpdateData()
	{
		// When offline, Data is left as it is, so InitData values and AddGameMoney changes
		// survive.
		if(Logined.Instance.IsLogined)
		{
			Data.Name = UserPrefs.Instance.User.Profile.name;
			Data.Rank = UserPrefs.Instance.User.Resource.rank;
			Data.IdolRank = UserPrefs.Instance.User.Profile.titleId;
			Data.Stamina = UserPrefs.Instance.User.Resource.stamina;
			Data.StaminaMax = UserPrefs.Instance.User.StaminaMax;
			Data.Experience = UserPrefs.Instance.User.Resource.exp;
			Data.ExperienceMax = UserPrefs.Instance.User.ExperienceMax;
			Data.PayJewel = UserPrefs.Instance.User.Resource.payJewel;
			Data.FreeJewel = UserPrefs.Instance.User.Resource.freeJewel;
			Data.AgeageCoin = UserPrefs.Instance.User.Resource.ageageCoin;
		}
	}

	void InitData()
	{
		Data.Name = "ソフィア";
		Data.Rank = 88;
		Data.IdolRank = "tit_0001";
		Data.Stamina = 50;
		Data.StaminaMax = 100;
		Data.Experience = 160;
		Data.ExperienceMax = 200;
		Data.PayJewel = 50;
		Data.FreeJewel = 6;
		Data.AgeageCoin = 4096;
	}

	/**
	 * ゲーム内マネー追加
	 */
	public void AddGameMoney(int val)
	{
		// Only applies offline; when logged in, the next UpdateData copies the coin count from
		// UserPrefs over Data.
		if(Logined.Instance.IsLogined == false)
		{
			Data.AgeageCoin += val;
		}
	}
	/**
	 * ゲーム内マネー取得
	 */
	public int GameMoney
	{
		get { return Data.AgeageCoin; }
	}

	/**
	 * データ情報更新
	 */
	void RewriteDataInfo()
	{
		// Frame children by index: 0 name, 1 rank, 2 idol rank texture, 3 stamina group, 4
		// experience group, 5 coins, 6 jewels. Reordering the prefab's children breaks these
		// lookups.
		var label = FrameObj.GetChild(0).GetComponent<UILabel>();
		label.text = Data.Name;

		label = FrameObj.GetChild(1).GetComponent<UILabel>();
		label.text = Data.Rank.ToString();

		var texture = FrameObj.GetChild(2).GetComponent<UITexture>();
		// The default image is set first. It is replaced only when logged in and the title id is
		// found in master data; otherwise a message is printed and the default stays.
		texture.mainTexture = CommonResourceLoad.LoadTextureIdolRank("Idolrank_00");

		if(!string.IsNullOrEmpty(Data.IdolRank) && Logined.Instance.IsLogined == true)
		{
			var masterData = WebMasterData.Instance.Master;
			var masterTitleList = (masterData != null)? masterData.masterTitle : null;
			if(masterTitleList != null)
			{
				var masterTitle = masterTitleList.Find(a => a.id == Data.IdolRank);
				if(masterTitle != null)
				{
					texture.mainTexture = CommonResourceLoad.LoadTextureIdolRank(masterTitle.image_path);
				}
				else
				{
					print("MasterTitle: id=["+Data.IdolRank+"] NotFind!");
				}
			}
		}
		RewriteStamina();
		var exp_ui = FrameObj.GetChild(4);
		var label_exp_text = exp_ui.GetChild(1).GetComponent<UILabel>();
		label_exp_text.text = Data.Experience + "/" + Data.ExperienceMax;

		var bar = exp_ui.GetChild(2).GetChild(1).GetComponent<UISprite>();
		// The full bar width is measured on first use and cached, so later scaling does not
		// compound. Example: a width of 200 with 160/200 experience gives a rate of 0.8 and a
		// width of 160.
		if(ExperienceBarWidth == 0)
		{
			ExperienceBarWidth = bar.width;
		}
		float rate = Mathf.Clamp((float)Data.Experience / (float)Data.ExperienceMax, 0.0f, 1.0f);
		bar.width = (int)(ExperienceBarWidth * rate);

		label = FrameObj.GetChild(6).GetComponent<UILabel>();
		// Paid and free jewels are shown as a single total.
		label.text = (Data.PayJewel + Data.FreeJewel).ToString();
		label = FrameObj.GetChild(5).GetComponent<UILabel>();
		label.text = Data.AgeageCoin.ToString();
	}

	private void RewriteStamina()
	{
		// The null check lets stamina ticks that arrive before the first Open update Data without
		// touching the UI.
		if(FrameObj)
		{
			UILabel label;
			Transform stamina_ui = FrameObj.GetChild(3);
			label = stamina_ui.GetChild(2).GetComponent<UILabel>();
			label.text = Data.Stamina + "/" + Data.StaminaMax;

			var bar = stamina_ui.GetChild(3).GetChild(1).GetComponent<UISprite>();
			if(StaminaBarWidth == 0)
			{
				StaminaBarWidth = bar.width;
			}
			// Clamped so stamina above the maximum still shows a full bar; for example, 120/100
			// gives full width.
			float rate = Mathf.Clamp((float)Data.Stamina / (float)Data.StaminaMax, 0.0f, 1.0f);
			bar.width = (int)(StaminaBarWidth * rate);
		}
	}

	/**
	 * 閉じる
	 */
	public void Close()
	{
		if(Opened == true)
		{
			FrameObj.gameObject.SetActive(false);
		}
	}

	public void SetActive(bool active)
	{
		FrameObj.gameObject.SetActive(active);
	}

	/**
	 * ボタンの押下状態設定
	 */
	public void SetButtonEnable(bool enable)
	{
		FrameObj.GetChild(3).GetChild(1).GetComponent<BoxCollider>().enabled = enable;
	}

	/**
	 * スライドアウト
	 */
	public void SlideOut()
	{
		TweenPosition tpos = FrameObj.GetComponent<TweenPosition>();
		tpos.enabled = true;
		tpos.from = FrameObj.localPosition;
		// Both slides start from the current position, so two SlideOut calls in a row move the
		// frame up by twice SlidePos.
		tpos.to = FrameObj.localPosition + new Vector3(0.0f, SlidePos, 0.0f);
		tpos.duration = SlideTime;
		tpos.ResetToBeginning();
	}
	/**
	 * スライドイン
	 */
	public void SlideIn()
	{
		TweenPosition tpos = FrameObj.GetComponent<TweenPosition>();
		tpos.enabled = true;
		tpos.from = FrameObj.localPosition;
		tpos.to = FrameObj.localPosition - new Vector3(0.0f, SlidePos, 0.0f);
		tpos.duration = SlideTime;
		tpos.ResetToBeginning();
	}
	/**
	 * スタミナ回復
	 */
	public void RecoveryStamina()
	{
		// When logged in, the value returned by UserPrefs.AddStamina becomes the displayed
		// stamina; offline, the local value is capped at StaminaMax.
		if(Logined.Instance.IsLogined == true)
		{
			//	ログインしてるならスタミナ加算
			Data.Stamina = UserPrefs.Instance.AddStamina(1);
		}
		else
		{
			//	ログインしていないなら直接加算
			Data.Stamina = Mathf.Clamp(Data.Stamina+1, 0, Data.StaminaMax);
		}	
		RewriteStamina();
	}
	public void DspFullRecoverTime(long full_recover_at)
	{
		if(FrameObj)
		{
			DateTime now = sspackage.DateTimeHelper.JstNow();
			DateTime full = sspackage.DateTimeHelper.FromUnixtime(full_recover_at);
			var full_obj = FrameObj.GetChild(3).GetChild(4);

			// The countdown label is hidden once the full recovery time has passed.
			if(now >= full)
			{
				full_obj.gameObject.SetActive(false);
				return;
			}
			else
			{
				full_obj.gameObject.SetActive(true);
			}

			var diff = full - now;
			// Whole days fold into hours, capped at 99 to stay two digits: 1 day 2 h 5 min 9 s
			// shows as 26:05:09.
			int hour = Mathf.Clamp(diff.Days*24 + diff.Hours, 0, 99);
			int minute = diff.Minutes;
			int second = diff.Seconds;

			full_obj.GetComponent<UILabel>().text = hour.ToString("d02") + ":" + minute.ToString("d02") + ":" + second.ToString("d02");
		}
	}

	/**
	 * シーンマネージャ
	 */
	ss_SceneManager m_scene_mana;
	/// <summary>
	/// Zero means the full bar width has not been measured yet.
	/// </summary>
	int StaminaBarWidth = 0;
	int ExperienceBarWidth = 0;
	Transform FrameObj = null;
	bool Opened = false;
	bool SceneMove = false;

	System.Action m_exit_callback;		//! 終了の合図を送る場合
	bool m_exit_callback_wait = false;	//! 終了待ちフラグ
	public DataInfoT Data = new DataInfoT();
	public float SlidePos = 100.0f;
	public float SlideTime = 0.2f;





	/**
	 * スタミナプラスボタンタップ直前呼び出し
	 */
	public void OnClickStaminaPlusButton()
	{
		// SceneMove blocks repeat taps while the shop transition runs; Open resets it.
		if(SceneMove == false)
		{
			//  効果音再生
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(GoShop());
		}
	}

	/**
	 * ショップへ
	 */
	IEnumerator GoShop()
	{
		SceneMove = true;

		// 終了の合図を送る
		if(m_exit_callback != null)
		{
			// The registered callback runs once, then the coroutine waits until
			// DisableExitCallbackWait clears the wait flag. If that is never called, the
			// transition never proceeds.
			m_exit_callback();
			// 終了待ち
			while(m_exit_callback_wait)
			{
				yield return null;
			}

			m_exit_callback = null;
		}

		ss_uo.Fade();
		while(ss_uo.IsFade())
		{
			yield return null;
		}

		// After the fade, the header and footer are closed. The shop is loaded through the cached
		// scene manager when Open found one, or directly otherwise.
		Instance.Close();
		Footer.Instance.Close();

		ss_uo.GetSound().PlayBgm("MENU", false);

		if(m_scene_mana)
		{
			m_scene_mana.LoadSceneRoot("Shop");
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
		}
	}

	/**
	 * 終了通知追加
	 */
	public void SetExitCallback(System.Action func)
	{
		m_exit_callback = func;
		m_exit_callback_wait = true; //終了通知の時は、関数呼び出して待ちにしておく(外部から設定忘れの対策)
	}
	/**
	 * 終了待ちフラグ解除
	 */
	public void DisableExitCallbackWait()
	{
		// 通知とその待ちの削除
		m_exit_callback = null;
		m_exit_callback_wait = false;
	}

	public void OnClickGoDebugMenu()
	{
	}
	IEnumerator GoDebugMenu()
	{
		ss_uo.Fade();
		while(ss_uo.IsFade())
		{
			yield return null;
		}

		Instance.Close();
		Footer.Instance.Close();

		m_scene_mana.LoadSceneRoot("PazzleMenu");
	}
}
