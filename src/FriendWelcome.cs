/*
 * Fills the welcome banner list. Init has FriendData build WelcomeList, makes one banner per entry
 * with BannerBase as the first, fills each banner in Welcome mode, rebuilds the scroll view and
 * returns whether no banner is visible. Unlike the other lists, it leaves the FriendMain buttons
 * untouched.
 */
using UnityEngine;

public class FriendWelcome : FriendSelectBanner {

	public FriendWelcome() {
	}

	override public bool Init() {
		
		Data.InitWelcome();
		CreateBanner();
		SettingBanner();
		ResetScrollView();

		return IsNoneData();
	}

	private void CreateBanner() {
		if(Data.WelcomeList.Count >= 1) {
			BannerBase.SetActive(true);
			for (int i = 1; i < Data.WelcomeList.Count; i++) {
 				InstantiateBanner();
			}
		}else{
			BannerBase.SetActive(false);
		}
	}

	private void SettingBanner() {
		for(int i = 0; i < Data.WelcomeList.Count; i++) {
			SetCharaIcon(i, Data.WelcomeList[i]);
			SetName(i, Data.WelcomeList[i]);
			SetRank(i, Data.WelcomeList[i]);
			SetIdolRank(i, Data.WelcomeList[i]);
			SetFriendlyRank(i, false, Data.WelcomeList[i]);
			SetLastLogin(i, false, Data.WelcomeList[i]);
			SetIsNew(i, Data.WelcomeList[i]);
			SetButton(i, FriendMain.ExecModeT.Welcome);
		}
	}

	override public bool IsNoneData() {
		bool is_none = true;
		// Returns true for an empty list, and also once every welcome banner has been hidden by
		// OffBanner.
		for (int i = 0; i < Data.WelcomeList.Count; i++) {
			if (BannerGrid.GetChild(i).gameObject.activeSelf) {
				is_none = false;
				break;
			}
		}
		return is_none;
	}

	override public string GetSelectedName(int idx) {
		return Data.WelcomeList[idx].Friend.name;
	}

	override public long GetSelectedUserId(int idx) {
		return Data.WelcomeList[idx].Friend.userId;
	}

	override public void ModifySelectedData(int idx) {
		Data.WelcomeList[idx].DoneSelect = true;
	}
}
