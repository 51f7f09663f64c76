/*
 * Builds and tears down the chapter list of one scenario. MakeHud places a copy of the given
 * banner under ScenarioBannerRoot. CreateBanner then grows BannerGrid to one child per chapter,
 * SettingBanner fills each child from the matching chapter, and the grid's scroll view is set up
 * last. SetEnable(false) hides the UI and trims the grid back to its first child, so the next
 * MakeHud again starts from a single banner.
 */
using UnityEngine;
using System.Collections.Generic;
using SsSerializableClass;

public class StoryChapterSelect : MonoBehaviour
{
	public GameObject UiRoot;
	public Transform BannerGrid;
	public GameObject BannerBase;
	public Camera ViewCamera;

	public Transform ScenarioBannerRoot;
	
	

	StoryMain Main;
	
	void Awake()
	{
		Main = GetComponent<StoryMain>();
	}

	public void OnHud()
	{
		Main.SetUiRoot(StoryMain.ModeT.ChapterSelect);
		Main.SetObjs(StoryMain.ModeT.ChapterSelect);
	}
	
	public void MakeHud(int scenario_no, GameObject banner_obj)
	{
		GameObject obj = Instantiate(banner_obj);
		obj.transform.SetParent(ScenarioBannerRoot, false);
		obj.transform.localPosition = Vector3.zero;
		obj.SetActive(true);
		
		CreateBanner( scenario_no );
		SettingBanner( scenario_no );
		
		ScrollViewGrid.InitView(BannerGrid, ViewCamera);
	}
	
	/// <summary>
	/// Adds Count - 1 copies of BannerBase because the grid is expected to already hold one banner
	/// at index 0; for example, five chapters give four new copies and five children in total.
	/// </summary>
	void CreateBanner(int scenario_no)
	{
		for( int i = 1; i < Main.Data.EpisodeList[ scenario_no ].Chapter.Count; i++ )
		{
			GameObject obj = GameObject.Instantiate(BannerBase);
			obj.transform.SetParent(BannerGrid, false);
			obj.name = BannerBase.name;
		}
	}
	
	void SettingBanner(int scenario_no)
	{
		for( int ChapterCnt = 0; ChapterCnt < Main.Data.EpisodeList[ scenario_no ].Chapter.Count; ChapterCnt++ )
		{
			StoryScenarioData.ChapterInfoT data = Main.Data.EpisodeList[ scenario_no ].Chapter[ ChapterCnt ];
			
			// Each banner's child order is fixed, so the indices below must match the banner
			// layout. Banner ChapterCnt must also exist; CreateBanner supplies it when the grid
			// starts with one child.
			Transform banner = BannerGrid.GetChild( ChapterCnt );
			
			Transform TexObj = banner.GetChild(0);//UITexture
			Transform CollabLabelObj = banner.GetChild(1);
			Transform LabelObj = banner.GetChild(2);//UILabel
			Transform CondObj = banner.GetChild(3);//UILabel
			Transform NoObj = banner.GetChild(4).GetChild(0);//UILabel
			Transform StaminaObj = banner.GetChild(5);//UILabel
			Transform StateObj = banner.GetChild(6);//UISprite
			
			TexObj.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureBanner( data.Stage.stage_image_path );
			// Category 1 episodes show the name in the alternate label and hide the normal one,
			// and every other category does the reverse.
			if(Main.Data.EpisodeList[ scenario_no ].Category == 1)
			{
				CollabLabelObj.gameObject.SetActive(true);
				LabelObj.gameObject.SetActive(false);
				CollabLabelObj.GetComponent<UILabel>().text = data.Stage.name;
			}
			else
			{
				CollabLabelObj.gameObject.SetActive(false);
				LabelObj.gameObject.SetActive(true);
				LabelObj.GetComponent<UILabel>().text = data.Stage.name;
			}
			CondObj.GetComponent<UILabel>().text = data.Stage.condition_message2;
			NoObj.GetComponent<UILabel>().text = data.Stage.stage_index.ToString();
			StaminaObj.GetComponent<UILabel>().text = data.Stage.stamina.ToString();
			// The sprite is shown first and hidden only for states 0 and 2, so a state outside 0-3
			// leaves it visible with whatever sprite name it last had.
			StateObj.gameObject.SetActive(true);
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
					// A cleared chapter uses the gallery variant of the clear sprite when
					// GalleryState is 1 or 2.
					if(data.GalleryState == 1 || data.GalleryState == 2)
					{
						StateObj.GetComponent<UISprite>().spriteName = "ADV_gallery_clear";
					}
					else
					{
						StateObj.GetComponent<UISprite>().spriteName = "ADV_clear";
					}
					break;
			}
		}
	}

	public void SetEnable(bool enable)
	{
		UiRoot.SetActive(enable);
		
		if (enable == false)
		{
			List<GameObject> delete_list = new List<GameObject>();
			
			// Starts at 1 so the index-0 banner survives as the first slot for the next build.
			// Destroy takes effect at the end of the frame, so childCount stays unchanged until
			// then.
			for( int i = 1; i < BannerGrid.childCount ; i++ )
			{
				delete_list.Add(BannerGrid.GetChild(i).gameObject);
			}
			
			foreach(GameObject child in delete_list)
			{
				Destroy(child);
			}
			
			// The scenario banner copy is removed only when exactly one child sits under the root.
			if (ScenarioBannerRoot.childCount == 1)
			{
				Transform banner_obj = ScenarioBannerRoot.GetChild(0);
				if (banner_obj)
				{
					Destroy(banner_obj.gameObject);
				}
			}
		}
	}
	
	public void SetColliderEnable(bool enable)
	{
		for( int i = 0; i < BannerGrid.childCount ; i++ )
		{
			BannerGrid.GetChild(i).GetComponent<BoxCollider>().enabled = enable;
		}
	}
}
