/*
 * Builds the Hello-mode friend list from Data.HelloList. Init loads the list, activates BannerBase
 * and calls InstantiateBanner once per entry beyond the first, so 3 entries give 2 calls. It then
 * fills every banner, resets the scroll view, sets the scene buttons, and returns whether no
 * banner is active. FriendMain later uses the index-based overrides, plus ModifyLikePoint, with
 * the pressed banner's sibling index. That index must match the HelloList position.
 */
using UnityEngine;

//----------------------------------------------------------------------

public class FriendHello : FriendSelectBanner
{
	//----------------------------------------------------------------------
	// Override function FriendSelectBanner
	//----------------------------------------------------------------------
		
	public override bool Init()
	{
		Data.InitHello();
			
		CreateBanner();
		SettingBanner();
		ResetScrollView();
		SetOtherObj();
		
		// A true result makes FriendMain.StartScene open the empty-list dialog, which then leaves
		// the scene.
		return IsNoneData();
	}

	private void CreateBanner()
	{
		// With an empty list, BannerBase is hidden and nothing is instantiated.
		if( Data.HelloList.Count >= 1 )
		{
			BannerBase.SetActive( true );
			
			//--------------------------------------------------
			// Create
			//--------------------------------------------------
			for( int i=1; i<Data.HelloList.Count; i++ )
			{
				InstantiateBanner();
			}
		}
		else
		{
			BannerBase.SetActive( false );
		}
	}

	private void SettingBanner()
	{
		for( int i=0; i<Data.HelloList.Count; i++ )
		{
			SetCharaIcon  (i, Data.HelloList[i] );
			SetName       (i, Data.HelloList[i] );
			SetRank       (i, Data.HelloList[i] );
			SetIdolRank   (i, Data.HelloList[i] );
			SetFriendlyRank(i, true, Data.HelloList[i] );
			SetLastLogin  (i, true, Data.HelloList[i] );
			SetIsNew      (i, Data.HelloList[i] );
			// Every banner gets the Hello button setup, which FriendMain routes to
			// OnClickHelloButton.
			SetButton     (i, FriendMain.ExecModeT.Hello );
		}
	}
	
	private void SetOtherObj()
	{
		FriendMain friendmain = GetComponent<FriendMain>();	
		friendmain.BackButton     .gameObject.SetActive( false );
		// In Hello mode only Forward is shown; it asks whether to continue to the Welcome scene.
		friendmain.ForwardButton  .gameObject.SetActive( true );
		friendmain.GoodbyListCnt  .gameObject.SetActive( false );
	}
		
	public override bool IsNoneData()
	{
		bool none_data = true;
		for( int i=0; i<Data.HelloList.Count; i++ )
		{
			// Only the first HelloList.Count children of BannerGrid are checked; any active one
			// means data remains.
			if( BannerGrid.GetChild(i).gameObject.activeSelf )
			{
				none_data = false;
				break;
			}
		}
		
		return none_data;
	}
	
	public override string GetSelectedName( int idx )
	{
		return Data.HelloList[idx].Friend.name;
	}

	public override long GetSelectedUserId( int idx )
	{
		return Data.HelloList[idx].Friend.userId;
	}

	public override void ModifySelectedData( int idx )
	{
		Data.HelloList[idx].DoneSelect = true;
	}

	public void ModifyLikePoint( int idx, int new_point )
	{
		Data.HelloList[idx].Friend.likePoint = new_point;
		
		// Redraws only this banner's rank display; FriendMain calls this on every frame of the
		// gauge animation.
		SetFriendlyRank(idx, true, Data.HelloList[idx] );
	}
}
