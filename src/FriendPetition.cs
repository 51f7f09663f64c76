/*
 * Builds the Petition-mode friend list from Data.PetitionList. Init loads the list, activates
 * BannerBase and calls InstantiateBanner once per entry beyond the first. It then fills every
 * banner, resets the scroll view, sets the scene buttons, and returns whether no banner is active.
 * FriendMain uses the index overrides with the pressed banner's sibling index for the cancel
 * request and its dialogs.
 */
using UnityEngine;

//----------------------------------------------------------------------

public class FriendPetition : FriendSelectBanner
{
	//----------------------------------------------------------------------
	// Override function FriendSelectBanner
	//----------------------------------------------------------------------

	public override bool Init()
	{
		Data.InitPetition();
			
		CreateBanner();
		SettingBanner();
		ResetScrollView();
		SetOtherObj();
		
		return IsNoneData();
	}

	private void CreateBanner()
	{
		// With an empty list, BannerBase is hidden and nothing is instantiated.
		if( Data.PetitionList.Count >= 1 )
		{
			BannerBase.SetActive( true );
			
			//--------------------------------------------------
			// Create
			//--------------------------------------------------
			for( int i=1; i<Data.PetitionList.Count; i++ )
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
		for( int i=0; i<Data.PetitionList.Count; i++ )
		{
			SetCharaIcon  (i, Data.PetitionList[i] );
			SetName       (i, Data.PetitionList[i] );
			SetRank       (i, Data.PetitionList[i] );
			SetIdolRank   (i, Data.PetitionList[i] );
			// The friendly rank and the last login are filled with false here, unlike Hello, which
			// passes true.
			SetFriendlyRank(i, false, Data.PetitionList[i] );
			SetLastLogin  (i, false, Data.PetitionList[i] );
			SetIsNew      (i, Data.PetitionList[i] );
			// The Petition button setup leads FriendMain to the confirm dialog and FriendCancel.
			SetButton     (i, FriendMain.ExecModeT.Petition );
		}
	}
	
	private void SetOtherObj()
	{
		FriendMain friendmain = GetComponent<FriendMain>();	
		// Only Back is shown in this mode.
		friendmain.BackButton     .gameObject.SetActive( true );
		friendmain.ForwardButton  .gameObject.SetActive( false );
		friendmain.GoodbyListCnt  .gameObject.SetActive( false );
	}
		
	public override bool IsNoneData()
	{
		bool none_data = true;
		for( int i=0; i<Data.PetitionList.Count; i++ )
		{
			// Only the first PetitionList.Count children of BannerGrid are checked; any active one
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
		return Data.PetitionList[idx].Friend.name;
	}

	public override long GetSelectedUserId( int idx )
	{
		return Data.PetitionList[idx].Friend.userId;
	}
	
	public override void ModifySelectedData( int idx )
	{
		// Marks the entry after a successful cancel request.
		Data.PetitionList[idx].DoneSelect = true;
	}
}
