/*
 * Sets up the home screen's banner column: Init has HomeData build its menu entries, then for
 * banners 1 to 3 (Lesson, News, Gift) shows a count badge when the entry's Value is positive and a
 * new marker only for Lesson. SlideOut and SlideIn tween MenuRoot by SlidePos along x from
 * wherever it currently sits, so each call moves relative to the present position. HomeData is
 * fetched from the same object in Awake and must exist before Init runs.
 */
using UnityEngine;

/// <summary>
/// ホームメニュー
/// </summary>
public class HomeMenu : MonoBehaviour {

	/// <summary>
	/// 共通部RootObject
	/// </summary>
	public GameObject MenuRoot;
	/// <summary>
	/// ともだちにフキダシ
	/// </summary>
	public GameObject FriendReceive;

	/// <summary>
	/// データ
	/// </summary>
	private HomeData Data;

	/// <summary>
	/// バナーの種類.
	/// </summary>
	private enum KindT{
		/// <summary>
		/// Values index both MenuRoot's children and Data.Menu; index 0 is skipped by Init's loop.
		/// </summary>
		Menu,
		Lesson,
		News,
		Gift,
	};

	/// <summary>
	/// スライド移動位置
	/// </summary>
	public float SlidePos = 400.0f;
	
	/// <summary>
	/// スライドにかける時間(Sec)
	/// </summary>
	public float SlideTime = 0.2f;

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		this.Data = base.GetComponent<HomeData>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		this.Data.MakeMenu();
		// Each banner child must hold the text box at child 0 and the number badge at child 1;
		// both start hidden.
		for (int KindCnt=1; KindCnt<=3; KindCnt++) {
			Transform			banner_trans = this.MenuRoot.transform.GetChild(KindCnt);
			Transform			textbox = banner_trans.GetChild(0);
			Transform			num_nomal = banner_trans.GetChild(1);
			textbox.gameObject.SetActive(false);
			num_nomal.gameObject.SetActive(false);
			//終わったバナーは数字和無し
			if (this.Data.Menu[KindCnt].Value > 0) {
				//new!
				if (KindCnt == (int)KindT.Lesson && this.Data.Menu[KindCnt].IsNew) {
					textbox.gameObject.SetActive(true);
				}
				//数字有り
				num_nomal.gameObject.SetActive(true);
				UILabel			num_text = num_nomal.GetChild(0).GetChild(0).GetComponent<UILabel>();
				num_text.text = this.Data.Menu[KindCnt].Value.ToString();
			}
		}
		//友達申請
		this.FriendReceive.SetActive((UserPrefs.Instance.User.FriendReceiveCount > 0));
		// Keeps the menu still until SlideOut or SlideIn enables the tween.
		this.MenuRoot.GetComponent<TweenPosition>().enabled = false;
	}

	/// <summary>
	/// バナーをスライドアウト
	/// </summary>
	public void SlideOut() {
		TweenPosition tweenPosition = this.MenuRoot.GetComponent<TweenPosition>();
		tweenPosition.enabled = true;
		tweenPosition.from = this.MenuRoot.transform.localPosition;
		// E.g. localPosition x 0 and SlidePos 400 tween to x 400 over SlideTime; a following
		// SlideIn returns to x 0.
		tweenPosition.to = this.MenuRoot.transform.localPosition + new Vector3(this.SlidePos, 0.0f, 0.0f);
		tweenPosition.duration = this.SlideTime;
		tweenPosition.ResetToBeginning();
	}

	/// <summary>
	/// バナーをスライドイン
	/// </summary>
	public void SlideIn() {
		TweenPosition tweenPosition = this.MenuRoot.GetComponent<TweenPosition>();
		tweenPosition.enabled = true;
		tweenPosition.from = this.MenuRoot.transform.localPosition;
		tweenPosition.to = this.MenuRoot.transform.localPosition - new Vector3(this.SlidePos, 0.0f, 0.0f);
		tweenPosition.duration = this.SlideTime;
		tweenPosition.ResetToBeginning();
	}

	/// <summary>
	/// バナーのコライダーのON/OFFを設定
	/// </summary>
	public void SetBannerColliderEnable(bool enable) {
		for (int KindCnt=0; KindCnt < this.MenuRoot.transform.childCount; KindCnt++) {
			// Every child of MenuRoot, including child 0, needs a BoxCollider.
			this.MenuRoot.transform.GetChild(KindCnt).GetComponent<BoxCollider>().enabled = enable;
		}
	}
}
