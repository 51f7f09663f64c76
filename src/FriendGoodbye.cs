/*
 * Drives the goodbye banner list. Init rebuilds Data.GoodbyeList, creates and fills one banner per
 * entry, and sets the back and forward buttons. It also shows how many entries are still
 * unselected against a friend limit. ModifySelectedData marks an entry done and refreshes that
 * count.
 */
using UnityEngine;


public class FriendGoodbye : FriendSelectBanner
{
	/// <summary>
	/// Returns true when no banner is active, which includes an empty list.
	/// </summary>
	public override bool Init()
	{
		Data.InitGoodbye ();
		CreateBanner ();
		SettingBanner ();
		ResetScrollView ();
		SetOtherObj ();
		return IsNoneData ();
	}
	private void CreateBanner()
	{
		// BannerBase serves as the first banner, so only Count-1 copies are made; for example,
		// three entries give BannerBase plus two instances.
		if (Data.GoodbyeList.Count >= 1)
		{
			BannerBase.SetActive(true);
			for (int i=1; i<Data.GoodbyeList.Count; i++)
			{
				InstantiateBanner();
			}
		}
		else{
			BannerBase.SetActive(false);
		}
	}
	private void SettingBanner()
	{
		//キャラアイコン
		for (int i=0; i<Data.GoodbyeList.Count; i++)
		{
			SetCharaIcon(i, Data.GoodbyeList[i]);
			SetName(i, Data.GoodbyeList[i]);
			SetRank(i, Data.GoodbyeList[i]);
			SetIdolRank(i, Data.GoodbyeList[i]);
			SetFriendlyRank(i, true, Data.GoodbyeList[i]);
			SetLastLogin(i, false, Data.GoodbyeList[i]);
			SetIsNew(i, Data.GoodbyeList[i]);
			SetButton(i, FriendMain.ExecModeT.Goodbye);
		}	
	}
	private void SetOtherObj()
	{
		FriendMain mgr = GetComponent<FriendMain>();
		mgr.BackButton.gameObject.SetActive(true);	//かえすボタン表示
		mgr.ForwardButton.gameObject.SetActive(false);	//進むボタン非表示

		SetListCnt();
	}
	private void SetListCnt()
	{
		FriendMain mgr = GetComponent<FriendMain>();
		mgr.GoodbyListCnt.gameObject.SetActive(true);
		int cnt = 0;
		foreach(FriendData.FriendInfoT one in Data.GoodbyeList)
		{
			if (one.DoneSelect == false)
			{
				cnt++;
			}
		}
		// Logged-out play uses a limit of 10; for example, 2 unselected entries show "2/10".
		int max = 10;
		if (Logined.Instance.IsLogined)
		{
			max = UserPrefs.Instance.User.FriendMax;
		}
		mgr.GoodbyListCnt.GetComponent<UILabel>().text = cnt.ToString() + "/" + max.ToString();
	}
	public override bool IsNoneData()
	{
		bool none = true;
		for (int i=0; i<Data.GoodbyeList.Count; i++)
		{
			// Only the first Count children of the grid are checked.
			if (BannerGrid.GetChild(i).gameObject.activeSelf)
			{
				none = false;
				break;
			}
		}
		return none;
	}
	public override string GetSelectedName(int idx)
	{
		return Data.GoodbyeList[idx].Friend.name;
	}
	public override long GetSelectedUserId(int idx)
	{
		return Data.GoodbyeList[idx].Friend.userId;
	}
	public override void ModifySelectedData(int idx)
	{
		Data.GoodbyeList[idx].DoneSelect = true;
		SetListCnt();
	}
}
