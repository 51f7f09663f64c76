/*
 * Builds the difficulty list for one event episode using the same grid scheme as the chapter list.
 * A copy of the chosen banner goes under EventBannerRoot, the grid grows to one child per chapter,
 * and each child gets its stage image, stamina and state sprite. SetEnable(true) repositions the
 * grid, and SetEnable(false) trims it back to its first child and removes the banner copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryEventDifficulty : MonoBehaviour
{
	public GameObject UiRoot;
	public Transform BannerGrid;
	public GameObject BannerBase;
	public Camera ViewCamera;

	public Transform EventBannerRoot;
	
	StoryMain Main;
	
	void Awake()
	{
		Main = GetComponent<StoryMain>();
	}
	
	public void OnHud()
	{
		Main.SetUiRoot(StoryMain.ModeT.EventDifficulty);
		Main.SetObjs(StoryMain.ModeT.EventDifficulty);
	}
	
	public void MakeHud(int scenario_no, GameObject banner_obj)
	{
		// A null banner is allowed and only skips the copy. The copy's collider is turned off so
		// it takes no collider-based input.
		if (banner_obj)
		{
			GameObject obj = GameObject.Instantiate(banner_obj);
			obj.transform.SetParent(EventBannerRoot, false);
			obj.transform.localPosition = Vector3.zero;
			obj.GetComponent<BoxCollider>().enabled = false;
			obj.SetActive(true);
		}
		
		CreateBanner( scenario_no );
		SettingBanner( scenario_no );
		
		ScrollViewGrid.InitView(BannerGrid, ViewCamera);
	}
	
	void CreateBanner(int scenario_no)
	{
		// Index 0 already exists in the grid, so Count - 1 copies are added; SettingBanner then
		// reads children 0 to Count - 1.
		for( int i = 1; i < Main.Data.EpisodeList[ scenario_no ].Chapter.Count; i++ )
		{
			GameObject obj = GameObject.Instantiate(BannerBase);
			obj.transform.SetParent(BannerGrid, false);
			obj.name = BannerBase.name;
		}
	}
	
	void SettingBanner
	(
		int scenario_no
	)
	{
		for(int chapter_cnt = 0; chapter_cnt < Main.Data.EpisodeList[ scenario_no ].Chapter.Count; chapter_cnt++)
		{
			StoryScenarioData.ChapterInfoT data = Main.Data.EpisodeList[ scenario_no ].Chapter[ chapter_cnt ];
			
			Transform banner = BannerGrid.GetChild( chapter_cnt );
			
			Transform TexObj = banner.GetChild(0);//UITexture
			Transform StaminaLabelObj = banner.GetChild(2);//UILabel
			Transform StateObj = banner.GetChild(3);//UISprite
			Transform StaminaGaugeObj = banner.GetChild(4);
			
			
			int section_id = data.Stage.section_id - 1;//Master 0~
			
			TexObj.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureBanner( data.Stage.stage_image_path );
			StaminaLabelObj.GetComponent<UILabel>().text = data.Stage.stamina.ToString();
			
			StateObj.gameObject.SetActive(true);
			// States 0 and 2 hide the sprite. State 3 always uses the plain clear sprite here,
			// with no gallery variant.
			switch (data.State)
			{
				case 0 :
				case 2 :
					StateObj.gameObject.SetActive(false);
					break;
				case 1 :
					StateObj.GetComponent<UISprite>().spriteName = "ADV_new";
					break;
				case 3 :
					StateObj.GetComponent<UISprite>().spriteName = "ADV_clear";
					break;
			}
		}
	}
	
	public void SetEnable(bool enable)
	{
		UiRoot.SetActive(enable);

		if (enable)
		{
			// Laying out the grid again on show keeps the banners in order after children were
			// added or destroyed.
			BannerGrid.GetComponent<UIGrid>().Reposition();
		}
		else
		{
			List<GameObject> delete_list = new List<GameObject>();
			
			for( int i = 1; i < BannerGrid.childCount ; i++ )
			{
				delete_list.Add(BannerGrid.GetChild(i).gameObject);
			}
			
			foreach(GameObject child in delete_list)
			{
				Destroy(child);
			}

			if (EventBannerRoot.childCount == 1)
			{
				Transform banner_obj = EventBannerRoot.GetChild(0);
				if (banner_obj)
				{
					Destroy(banner_obj.gameObject);
				}
			}
		}
	}
}
