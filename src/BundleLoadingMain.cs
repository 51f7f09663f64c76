/*
 * Loading screen that brings the asset bundles up to date and then moves to the title scene.
 * StartScene runs the steps in order: it shuffles the hint messages, fades in, and waits for
 * caching and the loader config. It then downloads the version data and either shows a retry
 * dialog and reloads this scene, or downloads the bundles while driving the gauge. Afterwards it
 * swaps the temporary sound manager and the character piece for copies loaded from the bundles,
 * while Update rotates the hint text every ChangeHintTiming seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RestbClient;
using SsAdvantage;


public class BundleLoadingMain : MonoBehaviour {
	public UIRoot UiRoot;
	public Transform[] AnchorObj;
	public GameObject DownloadGauge;
	public UILabel RateLabel;
	public UILabel HintTitle;
	public UILabel HintText;
	public GameObject LoadingIcon;

	private int		HintNom;
	/// <summary>
	/// Four-digit hint ids in shuffled order; each id is the suffix of both a title key and a body
	/// key.
	/// </summary>
	private string[]	HintIdNo;
	private int		HintIndex;

	[Header("ヒント切り替え時間----------------------")]
	public float ChangeHintTiming;
	private float ElapsedTime;

	ss_SceneManager SceneMana;


	void Awake() {
		SceneMana = FindObjectOfType<ss_SceneManager>();
		SetAnchorObj();
	}
	

	void Start() {
		Resources.UnloadUnusedAssets();
		AssetBundleLoader.GetInstance().Initialize();
		StartCoroutine (StartScene());
	}


	// シーンスタート時に色々する
	IEnumerator StartScene() {

		// ヒント処理
		List<net.MasterMessage> ms = WebMasterData.Instance.Master.masterMessage;
		if (ms != null) {
			// ヒント総数算出
			HintNom = ms.FindAll(a => a.id.Contains("msg_hd")).Count;
		
			// ヒントIDデータ作成
			List<string> tmp = new List<string>();
			// Ids run from 1 to HintNom padded to four digits, so 3 hints give "0001", "0002",
			// "0003".
			for (int i = 1; i <= HintNom; i++) {
				tmp.Add(i.ToString("0000"));
			}
			
			// ヒントIDシャッフル
			System.Random rnd = new System.Random(DateTime.Now.Millisecond);
			
			HintIdNo = new string[HintNom];
			// Each step draws one remaining id at random and removes it, so the result is a
			// permutation with no repeats; with 3 hints, draws of 1, 0, 0 yield "0002", "0001",
			// "0003".
			for (int i = 0; i < HintNom; i++) {
				int r = rnd.Next(tmp.Count);
				HintIdNo[i] = tmp[r];
				tmp.RemoveAt(r);
			}
		}

		// ヒントの開始
		WebMasterData wms = WebMasterData.Instance;
		if(wms != null && HintIdNo != null && HintIdNo.Length > 0) {
			HintTitle.text = wms.GetMessage("msg_ht_" + HintIdNo[0]);
			HintText.text = wms.GetMessage("msg_hd_" + HintIdNo[0]);
		}

		// ゲージ初期化
		DownloadGauge.GetComponent<UISlider> ().value = 0;
		RateLabel.text = "0%";

		ss_uo.FadeIn();
		while (ss_uo.IsFade()){
			yield return null;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep; // theScreen never sleep.

		//-------------------------
		while (!Caching.ready || !Caching.enabled || !AssetBundleLoader.Instance.IsConfigLoaded()) {
			yield return null;
		}

		// The version download starts only after the cache is ready and enabled and the loader
		// config is loaded, and it is then polled once per frame.
		AssetBundleLoader.Instance.StartDownloadVersion();
		while (!AssetBundleLoader.Instance.IsFinish()) {
			yield return null;
		}

		// ダウンロードエラー？
		if(AssetBundleLoader.Instance.IsDownloadError()) {
			// ダウンロードエラーです。通信環境を確認してください。
			print("Download Version error");

			// On a version error the user must pick retry or cache clear; either way the sleep
			// timeout is restored and this scene loads again, with cache clear first emptying the
			// bundle cache.
			CommonDialog.Info dialog = new CommonDialog.Info();

			if(wms != null) {
				// エラーが起こりました
				dialog.Title.Sentence = wms.GetMessage("msg_lb_0185");
				// 通信エラー。通信環境を確認してください
				dialog.Body.Sentence = wms.GetMessage("msg_lb_0186");
			}

			dialog.Buttons = new CommonDialog.ButtonId[] {
				CommonDialog.ButtonId.RETRY,
				CommonDialog.ButtonId.CACHE_CLEAR,
			};						
			dialog.ButtonPushAutoClose = true;
			
			CommonDialog.Instance.Open(dialog, null);

			CommonDialog.ButtonId button_id = CommonDialog.ButtonId.NONE;

			while (button_id == CommonDialog.ButtonId.NONE)
			{
				button_id = CommonDialog.Instance.GetPushButton();
				yield return null;
			}

			// 再取得
			if (button_id == CommonDialog.ButtonId.CACHE_CLEAR)
			{
				AssetBundleLoader.GetInstance().ClearCache();
			}

			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			
			SceneMana.LoadSceneRoot("BundleLoading");

			yield break;
		}

		bool dlwait = AssetBundleLoader.Instance.CheckVersion();
		int preRate = 0;
		AssetBundleLoader.Instance.StartDownload(dlwait);
		while (!AssetBundleLoader.Instance.IsFinish()) {
			// The rate is a percentage and is shown only when it rises; the slider takes it scaled
			// by 0.01, so 45 becomes 0.45.
			if (AssetBundleLoader.Instance.GetDownloadRate() > preRate) {
				DownloadGauge.GetComponent<UISlider> ().value = AssetBundleLoader.Instance.GetDownloadRate() * 0.01f;
				RateLabel.text = AssetBundleLoader.Instance.GetDownloadRate() + "%";
				preRate = AssetBundleLoader.Instance.GetDownloadRate();
			}
			yield return null;
		}

		// 100% ゲージの100表示させたいだけ
		DownloadGauge.GetComponent<UISlider> ().value = AssetBundleLoader.Instance.GetDownloadRate() * 0.01f;
		RateLabel.text = AssetBundleLoader.Instance.GetDownloadRate() + "%";

		// ロード中アイコンを表示
		LoadingIcon.SetActive (true);

		// 画面描画の為にyield return null
		yield return null;

		// 仮のサウンドマネージャーを破棄して消えるまで待つ
		DestroyObject(GameObject.Find("SoundManager_TMP"), 0f);
		// Destruction is deferred, so Find still returns the temporary object until it is gone;
		// the loop waits for that before the bundle copy is created.
		while (GameObject.Find("SoundManager_TMP")) {
			yield return null;
		}
		ss_SystemSound.DestroyInstance();

		// サウンドマネージャーを読み込み
		GameObject sound = AssetBundleLoader.Instance.Load("SoundManager", "SoundManager") as GameObject;
		if(sound) {
			GameObject res = Instantiate<GameObject>(sound);
			ss_SystemSound ss = res.GetComponent<ss_SystemSound>();
			// Saved volumes are divided by 6, so a setting of 6 gives 1.0 and 3 gives 0.5.
			ss.SetVolumeBgm(UserPrefs.Instance.User.BGMVolume / 6f);
			ss.SetVolumeSe(UserPrefs.Instance.User.SEVolume / 6f);
			ss.SetVolumeVoice(UserPrefs.Instance.User.VoiceVolume / 6f);
			ss.PlaySe("SE_COMPLETE");
			ss_SystemSound inst = ss_SystemSound.Instance;
		}

		// キャラクターピースを読み込み
		CharacterPiece.DestroyInstance();
		GameObject cp = AssetBundleLoader.Instance.Load("CharacterPiece", "CharacterPiece") as GameObject;
		if(cp) {
			GameObject res = Instantiate<GameObject>(cp);
			res.GetComponent<CharacterPiece>().Init();
			CharacterPiece inst = CharacterPiece.Instance;
		}

		SceneMana.LoadSceneRoot("Title");
	}

	void Update() {
		// ヒント画面更新
		ElapsedTime += Time.deltaTime;
		// With HintNom at 0 the index wraps to 0 each time, and the length check skips the update.
		if (ElapsedTime >= ChangeHintTiming) {
			HintIndex += 1;
			if (HintIndex >= HintNom) {
				HintIndex = 0;
			}
			WebMasterData wms = WebMasterData.Instance;
			if(wms != null && HintIdNo != null && HintIdNo.Length > 0) {
				HintTitle.text = wms.GetMessage("msg_ht_" + HintIdNo[HintIndex]);
				HintText.text = wms.GetMessage("msg_hd_" + HintIdNo[HintIndex]);
			}
			ElapsedTime = 0f;
		}
	}

	// AspectSize対応
	void SetAnchorObj() {
		for (int i = 0; i < AnchorObj.Length; i++) {
			Common.AspectAnchorPosY(UiRoot, AnchorObj[i]);
		}
	}

	void OnGUI() {
		// Debug builds show the download root URL in a box in the bottom tenth of the screen.
		if( Debug.isDebugBuild ) {
			GUIStyle style = new GUIStyle("Box");
			style.fontSize = Common.GetScreenFontSize(37);
			style.alignment = TextAnchor.MiddleLeft;
	        Rect labelRect = new Rect(0, Screen.height * 0.9f, Screen.width, Screen.height * 0.04f);
	        GUI.Label(labelRect, DownloadManager.Instance.DownloadRootUrl, style);
		}
	}


}
