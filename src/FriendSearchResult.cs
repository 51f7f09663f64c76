/*
 * Fills the banner list for FriendSelect in SearchResult mode. Init has FriendData build
 * SearchList and records the first entry's friendState. A banner is built only when that state is
 * NoRelation; with no match, or any other state, nothing is shown and Init reports no data. The
 * statics SearchResult and FriendUserCode are written by FriendSearch before the scene change.
 */
using UnityEngine;

public class FriendSearchResult : FriendSelectBanner {

	public static int 			SearchResult;			// 0=該当者なし、1=該当者あり、2=該当者はフレンドに登録済(仕様未設定)
	public int					OtherProfileInfoFriendState;	// OtherProfileInfo.friendState

	public FriendSearchResult() {	
		
	}

	public static long 	FriendUserCode = 0;				

	override public bool Init() {

		print("FriendSearchResult() FriendUserCode=" + FriendUserCode + ": Result=" + FriendSearchResult.SearchResult);

		Data.InitSearchResult();
		if(Data.SearchList.Count >= 1) {
			// Offline searches never reach the server, so here a non-empty list alone counts as a
			// match.
			if (!Logined.Instance.IsLogined) {
				SearchResult = 1;
			}
			// Only the first entry's state is read, and it decides the outcome for the whole list.
			OtherProfileInfoFriendState = Data.SearchList[0].Friend.friendState;
		}
		CreateBanner();
		SettingBanner();
		ResetScrollView();
		SetOtherObj();

		return IsNoneData();
	}

	private void CreateBanner() {
		if (Data.SearchList.Count >= 1 && 
			OtherProfileInfoFriendState == (int)FriendDataDefine.StatusType.NoRelation) {
			BannerBase.SetActive(true);
			for (int i = 1; i < Data.SearchList.Count; i++) {
 				InstantiateBanner();
			}
		}else{
			BannerBase.SetActive(false);
		}
	}

	private void SettingBanner() {
		if (Data.SearchList.Count >= 1 && 
			OtherProfileInfoFriendState == (int)FriendDataDefine.StatusType.NoRelation) {
			
			for(int i = 0; i < Data.SearchList.Count; i++) {
				SetCharaIcon(i, Data.SearchList[i]);
				SetName(i, Data.SearchList[i]);
				SetRank(i, Data.SearchList[i]);
				SetIdolRank(i, Data.SearchList[i]);
				SetFriendlyRank(i, false, Data.SearchList[i]);
				SetLastLogin(i, false, Data.SearchList[i]);
				SetIsNew(i, Data.SearchList[i]);
				SetButton(i, FriendMain.ExecModeT.SearchResult);
			}
		}
	}

	private void SetOtherObj() {
		FriendMain main = GetComponent<FriendMain>();
		main.BackButton.gameObject.SetActive(true);
		main.ForwardButton.gameObject.SetActive(false);
		main.GoodbyListCnt.gameObject.SetActive(false);
	}

	/// <summary>
	/// Mirrors the CreateBanner condition: without a NoRelation match the list counts as empty,
	/// even though BannerBase is still a grid child.
	/// </summary>
	override public bool IsNoneData() {
		if (Data.SearchList.Count >= 1 && 
			OtherProfileInfoFriendState == (int)FriendDataDefine.StatusType.NoRelation) {
			
			bool is_none = true;
			for (int i = 0; i < Data.SearchList.Count; i++) {
				if (BannerGrid.GetChild(i).gameObject.activeSelf) {
					is_none = false;
					break;
				}
			}
			return is_none;
		}else{
			return true;
		}
	}

	override public string GetSelectedName(int idx) {
		return Data.SearchList[idx].Friend.name;
	}

	override public long GetSelectedUserId(int idx) {
		return Data.SearchList[idx].Friend.userId;
	}

	override public void ModifySelectedData(int idx) {
		Data.SearchList[idx].DoneSelect = true;
	}
}
