/*
 * Base class for the friend banner lists, on the same object as FriendMain and FriendData.
 * Subclasses size the grid with InstantiateBanner and fill each banner through the Set methods.
 * Those methods find their widgets by fixed child index under the banner at the given grid
 * position, so the banner prefab's child order must match. Init, IsNoneData and the selection
 * methods return empty defaults and are overridden per list. The remaining public methods let a
 * screen hide banners and switch their colliders during dialogs.
 */
using UnityEngine;

public class FriendSelectBanner : MonoBehaviour {
	public UnityEngine.GameObject		UiRoot;
	public UnityEngine.Transform  		BannerGrid; 
	public UnityEngine.GameObject		BannerBase;
	public UnityEngine.Camera 			ViewCamera;

	protected FriendMain Main;
	protected FriendData Data;

	private int m_friendlyBarWidth;
	
	void Awake() {
		Main = GetComponent<FriendMain>();
		Data = GetComponent<FriendData>();
	}

	virtual public bool IsNoneData() {
		return false;
	}

	virtual public bool Init() {
		return false;
	}

	protected void InstantiateBanner() {
		// Each clone keeps BannerBase's name and is parented without keeping its world position,
		// so it takes the grid's local layout.
		GameObject gResult = Instantiate(BannerBase);
		gResult.transform.SetParent(BannerGrid, false);
		gResult.name = BannerBase.name;
	}

	protected void SetCharaIcon(int idx, FriendData.FriendInfoT data) {
		BannerGrid.GetChild(idx).GetChild(1).GetComponent<UITexture>().mainTexture = CharacterData.LoadCharaTexture(data.Friend.leaderCardId, CharacterData.CharaTexType.ICON);
	}

	protected void SetName(int idx, FriendData.FriendInfoT data) {
		BannerGrid.GetChild(idx).GetChild(2).GetComponent<UILabel>().text = data.Friend.name;
	}

	protected void SetRank(int idx, FriendData.FriendInfoT data) {
		BannerGrid.GetChild(idx).GetChild(3).GetComponent<UILabel>().text = "ランク" + data.Friend.rank.ToString();
	}

	protected void SetIdolRank(int idx, FriendData.FriendInfoT data) {
	}

	public void SetFriendlyRank(int idx, bool is_dsp, FriendData.FriendInfoT data) {
		Transform node = BannerGrid.GetChild(idx).GetChild(5);
		// The full bar width is read on the first call and cached, because later calls shrink that
		// same sprite.
		if (m_friendlyBarWidth == 0) {
			m_friendlyBarWidth = node.GetChild(2).GetChild(1).GetComponent<UISprite>().width;
 		}

		node.gameObject.SetActive(is_dsp);
 		if (is_dsp) {
			int min_point = Data.FriendlyRank[0].min_point;
			int max_point = Data.FriendlyRank[Data.FriendlyRank.Count - 1].max_point;
			// Points are clamped between the first rank's minimum and the last rank's maximum; the
			// loop then takes the first rank whose range contains the point.
			int point = Mathf.Clamp(data.Friend.likePoint, min_point, max_point);
 			int rank_idx = 0;
 			for (; rank_idx < Data.FriendlyRank.Count; rank_idx++) {
 				if (point >= Data.FriendlyRank[rank_idx].min_point && point <= Data.FriendlyRank[rank_idx].max_point) {
					break;
				}
			}
 			node.GetChild(0).GetComponent<UISprite>().spriteName = "FND_FriendlyRank_" + rank_idx;
			node.GetChild(1).GetComponent<UILabel>().text        = Data.FriendlyRank[rank_idx].name;

			// For example, a rank from 100 to 200 with 150 points gives 50 of 100, so the bar is
			// drawn at half the cached width.
			int current_point = point - Data.FriendlyRank[rank_idx].min_point;
			int max_current_point = Data.FriendlyRank[rank_idx].max_point - Data.FriendlyRank[rank_idx].min_point;
			float gauge_scale = Mathf.Clamp((float) current_point/ (float) max_current_point, 0f, 1f);
			UISprite sprite = node.GetChild(2).GetChild(1).GetComponent<UISprite>();
			sprite.width = (int)(m_friendlyBarWidth * gauge_scale);
		}
	}

	protected void SetLastLogin(int idx, bool is_dsp, FriendData.FriendInfoT data) {
		Transform node = BannerGrid.GetChild(idx).GetChild(6);

		node.gameObject.SetActive(is_dsp);
		if (is_dsp) {
			string last_date_str = string.Empty;
			System.TimeSpan diff_time = sspackage.DateTimeHelper.GetDiffTime(data.Friend.loginAt);
			// Under a day, up to 30 minutes shows the 30-minute text, and anything longer shows
			// hours clamped to 1–23, so 0h45m reads as 1 hour. A day or more shows days clamped to
			// 1–99, so 150 days reads as 99.
			if (diff_time.Days == 0) {
				if ((diff_time.Hours == 0) && (diff_time.Minutes <= 30)) {
					last_date_str = "30分前";
				} else {
					last_date_str = Mathf.Clamp(diff_time.Hours, 1, 23).ToString() + "時間前";
                }
			} else {
				last_date_str = Mathf.Clamp(diff_time.Days, 1, 99).ToString() + "日前";
			}

			node.GetComponent<UILabel>().text = "最終ログイン\n" + last_date_str;
		}
	}

	protected void SetIsNew(int idx, FriendData.FriendInfoT data) {
		BannerGrid.GetChild(idx).GetChild(7).gameObject.SetActive(data.IsNew);
	}

	protected void SetButton(int idx, FriendMain.ExecModeT exec_mode) {
		Transform node = BannerGrid.GetChild(idx).GetChild(8);

		for (int i = 0; i < node.childCount; i++) {
			node.GetChild(i).gameObject.SetActive(false);
		}

		// The exec mode's integer value picks the child button to show, so the button children
		// must follow the order of FriendMain.ExecModeT.
		node.GetChild((int)exec_mode).gameObject.SetActive(true);
 	}

	public void ResetScrollView() {
		ScrollViewGrid.InitView(BannerGrid, ViewCamera);
	}

	virtual public void ModifySelectedData(int idx) {
	}

	virtual public string GetSelectedName(int idx) {
		return string.Empty;
	}

	virtual public long GetSelectedUserId(int idx) {
		return 0;
	}

	public void OffBanner(int idx) {
		// A hidden banner stays a grid child, so later indices do not shift and IsNoneData sees it
		// as inactive.
		BannerGrid.GetChild(idx).gameObject.SetActive(false);
	}

	public void OffButton(int idx) {
		BannerGrid.GetChild(idx).GetChild(8).gameObject.SetActive(false);
	}

	public void SetEnable(bool enable) {
		UiRoot.SetActive(enable);
	}

	public void SetBannerColliderEnable(bool enable) {
		for (int i = 0; i < BannerGrid.childCount; i++) {
			BannerGrid.GetChild(i).GetComponent<BoxCollider>().enabled = enable;
		}
	}

	public void SetButtonColliderEnable(bool enable) {
		for (int j = 0; j < BannerGrid.childCount; j++) {
			Transform node = BannerGrid.GetChild(j).GetChild(8);
			for (int i = 0; i < node.childCount; i++) {
				node.GetChild(i).GetComponent<BoxCollider>().enabled = enable;
			}
		}
	}
}
