/*
 * Fills the friend banner list with incoming requests. Init has FriendData build RequestList,
 * makes one banner per entry, fills each banner in Request mode, rebuilds the scroll view, sets
 * the FriendMain buttons, and then reports whether any banner is still visible. The selection
 * overrides index RequestList by banner position.
 */
using UnityEngine;

public class FriendRequest : FriendSelectBanner {

	public FriendRequest() {
	}

	override public bool Init() {

		Data.InitRequest();
		CreateBanner();
		SettingBanner();
		ResetScrollView();
		SetOtherObj();

		return IsNoneData();
	}

	private void CreateBanner() {
		if(Data.RequestList.Count >= 1) {
			BannerBase.SetActive(true);
			// The loop starts at 1 because BannerBase itself serves as the first banner, so three
			// requests need two clones.
			for (int i = 1; i < Data.RequestList.Count; i++) {
 				InstantiateBanner();
			}
		}else{
			BannerBase.SetActive(false);
		}
	}

	private void SettingBanner() {
		for(int i = 0; i < Data.RequestList.Count; i++) {
			SetCharaIcon(i, Data.RequestList[i]);
			SetName(i, Data.RequestList[i]);
			SetRank(i, Data.RequestList[i]);
			SetIdolRank(i, Data.RequestList[i]);
			SetFriendlyRank(i, false, Data.RequestList[i]);
			SetLastLogin(i, false, Data.RequestList[i]);
			SetIsNew(i, Data.RequestList[i]);
			SetButton(i, FriendMain.ExecModeT.Request);
		}
	}

	private void SetOtherObj() {
		FriendMain main = GetComponent<FriendMain>();
		main.BackButton.gameObject.SetActive(true);
		main.ForwardButton.gameObject.SetActive(false);
		main.GoodbyListCnt.gameObject.SetActive(false);
	}

	override public bool IsNoneData() {
		bool is_none = true;
		for (int i = 0; i < Data.RequestList.Count; i++) {
			// Returns true for an empty list, and also once every request banner has been made
			// inactive by OffBanner.
			if (BannerGrid.GetChild(i).gameObject.activeSelf) {
				is_none = false;
				break;
			}
		}
		return is_none;
	}

	override public string GetSelectedName(int idx) {
		return Data.RequestList[idx].Friend.name;
	}

	override public long GetSelectedUserId(int idx) {
		return Data.RequestList[idx].Friend.userId;
	}

	override public void ModifySelectedData(int idx) {
		Data.RequestList[idx].DoneSelect = true;
	}
}
