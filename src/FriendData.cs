/*
 * Holds the friend data behind the friend screens. The static FriendList is filled from a passed
 * response list, from the friend-list Web API, or from six built-in entries when the player is not
 * logged in. FriendlyRank holds point bands taken from master data or from a built-in table.
 * WebAPIFriend starts a fetch and reports its progress through WebAPIFriendDone and
 * WebAPIFriendOk. The Init methods rebuild per-screen lists of FriendInfoT wrappers by filtering
 * FriendList, or the user's other-profile list, on friendState. The wrappers point at the same
 * OtherProfileInfo objects, so a change made through one of them is seen in FriendList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using drop;
using net;


public class FriendData : MonoBehaviour
{
	// フレンド情報
	public class FriendInfoT
	{
		public bool IsNew = false;
		public bool	DoneSelect = false;

		public OtherProfileInfo Friend = new OtherProfileInfo();
	}

	[HideInInspector]
	public bool WebAPIFriendDone = false;
	[HideInInspector]
	public bool WebAPIFriendOk = false;
	/// <summary>
	/// Static, so it is shared by every FriendData instance; each path that fills it clears it
	/// first.
	/// </summary>
	public static List<OtherProfileInfo> FriendList = new List<OtherProfileInfo>();

	[HideInInspector]
	public List<FriendInfoT> HelloList = new List<FriendInfoT>();
	[HideInInspector]
	public List<FriendInfoT> WelcomeList = new List<FriendInfoT>();
	[HideInInspector]
	public List<FriendInfoT> GoodbyeList = new List<FriendInfoT>();
	[HideInInspector]
	public List<FriendInfoT> PetitionList = new List<FriendInfoT>();
	[HideInInspector]
	public List<FriendInfoT> RequestList = new List<FriendInfoT>();
	[HideInInspector]
	public List<FriendInfoT> SearchList = new List<FriendInfoT>();
	[HideInInspector]
	public List<MasterFriendly> FriendlyRank = new List<MasterFriendly>();


	/// <summary>
	/// Rebuilds FriendList by copying nine fields into new objects, so later changes to the
	/// response items do not reach FriendList; a null list leaves FriendList empty.
	/// </summary>
	public static void SetFriendListFromResponse(List<OtherProfileInfo> friend_list)
	{
		FriendList.Clear ();
		if (friend_list != null) {
			for (int i = 0; i < friend_list.Count; i++) {
				OtherProfileInfo oneData = new OtherProfileInfo ();
				oneData.userId = friend_list [i].userId;
				oneData.name = friend_list [i].name;
				oneData.comment = friend_list [i].comment;
				oneData.friendState = friend_list [i].friendState;
				oneData.rank = friend_list [i].rank;
				oneData.likePoint = friend_list [i].likePoint;
				oneData.leaderCardId = friend_list [i].leaderCardId;
				oneData.titleId = friend_list [i].titleId;
				oneData.loginAt = friend_list [i].loginAt;
				FriendList.Add (oneData);
			}
		}
	}

	/// <summary>
	/// Welcome and SearchResult never call the server here: they only swap in the dummy list when
	/// logged out and report done at once. Every other mode clears both flags and requests the list
	/// when logged in, and FriendGetListCallback sets them again. When logged out, those modes get
	/// the dummy list and are done immediately.
	/// </summary>
	public void WebAPIFriend(FriendMain.ExecModeT mode)
	{
		switch (mode) 
		{
		case FriendMain.ExecModeT.Welcome:
		case FriendMain.ExecModeT.SearchResult:
			if (!Logined.Instance.IsLogined)
			{
				MakeDummyFriendList();
			}
			WebAPIFriendDone = true;
			WebAPIFriendOk = true;
			break;

		default:
			if (Logined.Instance.IsLogined) {
				WebAPIFriendDone = false;
				WebAPIFriendOk = false;
				WebAPI.FriendGetList (FriendGetListCallback);
			} else {
				MakeDummyFriendList ();
				WebAPIFriendDone = true;
				WebAPIFriendOk = true;
			}
			break;
		}
	}
	//フレンド一覧取得結果
	private void FriendGetListCallback(ResponseFriendGetList response, int error_code)
	{
		print("---ResponseFriendGetList: err=" + error_code + " statusCode=" + response.statusCode);
		// Both the transport error code and the response statusCode must be 0. Otherwise
		// FriendList is left untouched, and the error dialog's retry and close actions are both
		// pointed at RetryCallback.
		if (error_code == 0 && response.statusCode == 0)
		{
			// Unlike SetFriendListFromResponse, the response objects are added as they are, not
			// copied.
			FriendList.Clear();
			for (int i=0; i<response.friends.Count; i++)
			{
				FriendList.Add(response.friends[i]);
			}

            // フレンド申請上限と受信数の更新
            UserPrefs.Instance.User.FriendReceiveCount = 0;
            // FriendReceiveCount is recounted from zero each time as the number of entries in the
            // Requesting state; for example, four entries with two of them Requesting give 2.
            for (int i = 0; i < FriendList.Count; i++)
            {
                if (FriendList[i].friendState == (int)FriendDataDefine.StatusType.Requesting)
                {
                    UserPrefs.Instance.User.FriendReceiveCount++;
                }
            }

			WebAPIFriendDone = true;
			WebAPIFriendOk = true;
		}
		else{
			WebApiErrorDialogCommand.Instance.SetRetryAction (RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction (RetryCallback);
		}
	}

	/// <summary>
	/// Marks the next request as a retry and sets WebAPIFriendDone without WebAPIFriendOk, so the
	/// fetch reads as finished but failed; no request is sent from here.
	/// </summary>
	void RetryCallback ()
	{
		// リクエストのリトライであるフラグ
		drop.Web.SetRetryMode (true);
		WebAPIFriendDone = true;
	}

	/// <summary>
	/// Replaces FriendList with six fixed profiles with user ids 1 to 6, whose friendState values
	/// cycle 3, 2, 1 over the six entries.
	/// </summary>
	private void MakeDummyFriendList()
	{
		FriendList.Clear();
		for (int i=0; i<6; i++)
		{
			OtherProfileInfo one = new OtherProfileInfo();
			switch (i)
			{
			case 0:
				one.userId = 1L;
				one.name = "みれい";
				one.comment = string.Empty;
				one.friendState = 3;
				one.rank = 1;
				one.likePoint = 15;
				one.leaderCardId = "1";
				one.titleId = string.Empty;
				one.loginAt = 1464853763L;
				break;
			case 1:
				one.userId = 2L;
				one.name = "そふい";
				one.comment = string.Empty;
				one.friendState = 2;
				one.rank = 5;
				one.likePoint = 60;
				one.leaderCardId = "2";
				one.titleId = string.Empty;
				one.loginAt = 1464853763L;
				break;
			case 2:
				one.userId = 3L;
				one.name = "シオン";
				one.comment = string.Empty;
				one.friendState = 1;
				one.rank = 15;
				one.likePoint = 115;
				one.leaderCardId = "3";
				one.titleId = string.Empty;
				one.loginAt = 1466482029L;
				break;
			case 3:
				one.userId = 4L;
				one.name = "レオナ";
				one.comment = string.Empty;
				one.friendState = 3;
				one.rank = 20;
				one.likePoint = 170;
				one.leaderCardId = "4";
				one.titleId = string.Empty;
				one.loginAt = 1466472657L;
				break;
			case 4:
				one.userId = 5L;
				one.name = "ドロシー";
				one.comment = string.Empty;
				one.friendState = 2;
				one.rank = 25;
				one.likePoint = 225;
				one.leaderCardId = "5";
				one.titleId = string.Empty;
				one.loginAt = 1466472657L;
				break;
			case 5:
				one.userId = 6L;
				one.name = "ファルル";
				one.comment = string.Empty;
				one.friendState = 1;
				one.rank = 30;
				one.likePoint = 280;
				one.leaderCardId = "6";
				one.titleId = string.Empty;
				one.loginAt = 1466482029L;
				break;
			}
			FriendList.Add(one);
		}
	}

	/// <summary>
	/// Appends bands from master data when logged in and a masterFriendly list is present;
	/// otherwise it appends the built-in table. FriendlyRank is not cleared here, so each call adds
	/// to what the list already holds.
	/// </summary>
	public void SetFriendlyRank()
	{
		if (Logined.Instance.IsLogined)
		{
			ResponseMasterGetList response_data = WebMasterData.Instance.Master;
			if (response_data != null && response_data.masterFriendly != null)
			{
				for (int i=0; i<response_data.masterFriendly.Count; i++)
				{
					FriendlyRank.Add(response_data.masterFriendly[i]);
				}
			}
			else{
				MakeDummyFriendlyRank ();
			}
		}
		else{
			MakeDummyFriendlyRank ();
		}
	}

	/// <summary>
	/// Five built-in bands with contiguous point ranges 1–99, 100–199, 200–299, 300–399 and
	/// 400–499.
	/// </summary>
	void MakeDummyFriendlyRank()
	{
		for (int i=0; i<5; i++)
		{
			MasterFriendly one = new MasterFriendly();
			switch (i)
			{
			case 0:
				one.min_point = 1;
				one.max_point = 99;
				one.name = "であい";
				break;
			case 1:
				one.min_point = 100;
				one.max_point = 199;
				one.name = "ともだち";
				break;
			case 2:
				one.min_point = 200;
				one.max_point = 299;
				one.name = "なかよし";
				break;
			case 3:
				one.min_point = 300;
				one.max_point = 399;
				one.name = "しんゆう";
				break;
			case 4:
				one.min_point = 400;
				one.max_point = 499;
				one.name = "だいしんゆう";
				break;
			}
			FriendlyRank.Add(one);
		}
	}

	/// <summary>
	/// Keeps only Friend-state entries, then sorts by loginAt, newest first. The comparator returns
	/// b minus a, so with a=100 and b=200 it returns 100 and b is placed before a.
	/// </summary>
	public void InitHello()
	{
		//わたし->友達 リスト
		HelloList.Clear();
		for (int i=0; i<FriendList.Count; i++)
		{
			if (FriendList[i].friendState == (int)FriendDataDefine.StatusType.Friend)
			{
				FriendInfoT one = new FriendInfoT();
				one.Friend = FriendList[i];
				HelloList.Add(one);
			}
		}
		//降順
		HelloList.Sort((FriendInfoT a, FriendInfoT b) => (int)(b.Friend.loginAt - a.Friend.loginAt) );
	}

	/// <summary>
	/// Draws from the user's stored other-profile list rather than FriendList, keeping only
	/// NoRelation entries.
	/// </summary>
	public void InitWelcome()
	{
		WelcomeList.Clear();
		for (int i=0; i<UserPrefs.Instance.User.OtherProfileInfo.Count; i++)
		{
			if (UserPrefs.Instance.User.OtherProfileInfo[i].friendState == (int)FriendDataDefine.StatusType.NoRelation) 
			{
				FriendInfoT one = new FriendInfoT();
                one.Friend = UserPrefs.Instance.User.OtherProfileInfo[i];
				WelcomeList.Add(one);
			}
		}
	}

	/// <summary>
	/// Uses the same Friend filter as InitHello, but keeps FriendList order and does not sort.
	/// </summary>
	public void InitGoodbye()
	{
		//わたし->友達 リスト
		GoodbyeList.Clear();
		for (int i=0; i<FriendList.Count; i++)
		{
			if (FriendList[i].friendState == (int)FriendDataDefine.StatusType.Friend)
			{
				FriendInfoT one = new FriendInfoT();
				one.Friend = FriendList[i];
				GoodbyeList.Add(one);
			}
		}
	}

	/// <summary>
	/// Keeps entries in the Applied state.
	/// </summary>
	public void InitPetition()
	{
		//わたし<-友達 リスト
		PetitionList.Clear();
		for (int i=0; i<FriendList.Count; i++)
		{
			if (FriendList[i].friendState == (int)FriendDataDefine.StatusType.Applied)
			{
				FriendInfoT one = new FriendInfoT();
				one.Friend = FriendList[i];
				PetitionList.Add(one);
			}
		}
	}

	/// <summary>
	/// Keeps Requesting entries, the same ones counted into FriendReceiveCount.
	/// </summary>
	public void InitRequest()
	{
		//わたし->友達 リスト
		RequestList.Clear();
		for (int i=0; i<FriendList.Count; i++)
		{
			if (FriendList[i].friendState == (int)FriendDataDefine.StatusType.Requesting)
			{
				FriendInfoT one = new FriendInfoT();
				one.Friend = FriendList[i];
				RequestList.Add(one);
			}
		}
	}

	/// <summary>
	/// Wraps every FriendList entry with no filtering.
	/// </summary>
	public void InitSearchResult()
	{
		SearchList.Clear();
		for (int i=0; i<FriendList.Count; i++)
		{
			FriendInfoT one = new FriendInfoT();
			one.Friend = FriendList[i];
			SearchList.Add(one);
		}
	}
}
