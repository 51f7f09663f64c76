/*
 * Shows every reward tier of an event as a scrolling list, highest tier first, inside a dialog
 * whose height follows the position of an anchor. Awake measures the gap between half the dialog's
 * height and its anchor's y, moves the anchor objects with Common.CalcAnchorPos, and then resizes
 * the dialog from the anchor's new position. MakeHud grows the grid to one banner per reward and
 * fills each banner. OnHud hides the shared header and footer.
 */
using System.Collections.Generic;
using UnityEngine;
using SsSerializableClass;

public class StoryEventRankingDetail : MonoBehaviour
{
	public GameObject UiRoot;
	public Transform BannerGrid;
	public GameObject BannerBase;
	public Camera ViewCamera;
	
	public UISprite Dialog;
    public Transform[] AnchorObj;

	StoryMain Main;
    int AnchorToDialogGap;
	
	void Awake()
    {
        Main = GetComponent<StoryMain>();
        CalcAnchorToDialogGap();
        SetAnchorObj();
		ResizeDialog();
    }

    /// <summary>
    /// Must run before SetAnchorObj so the gap reflects the layout before the anchors move. A
    /// height of 600 with the anchor at y 250 gives a gap of 50.
    /// </summary>
    void CalcAnchorToDialogGap()
    {
        int dialog_h = Dialog.height;
        int anchor_y = (int)Dialog.transform.GetChild(0).GetChild(0).localPosition.y;
        AnchorToDialogGap = dialog_h / 2 - anchor_y; 
    }

    void SetAnchorObj()
    {
        for (int i = 0; i < AnchorObj.Length; i++)
        {
            Vector3 pos = AnchorObj[i].localPosition;
            pos.y = Common.CalcAnchorPos(UiRoot.GetComponent<UIRoot>(), pos.y);
            AnchorObj[i].localPosition = pos;
        }
    }

	void ResizeDialog()
	{
		int anchor_y = (int)(Dialog.transform.GetChild(0).GetChild(0).localPosition.y);
		// Sets the height so that its half reaches the gap above the anchor; with a gap of 50 and
		// the anchor at 300, the height becomes 700.
		int resize_h = (anchor_y + AnchorToDialogGap) * 2;
		Dialog.height = resize_h;
	}
	
	public void OnHud()
	{
		Main.SetUiRoot(StoryMain.ModeT.EventRankingDetail);
		Main.SetObjs(StoryMain.ModeT.EventRankingDetail);

		Header.Instance.Close();
		Footer.Instance.Close();
	}
	
	public void MakeHud(int scenario_no)
	{
		CreateBanner( scenario_no );
		SettingBanner( scenario_no );

		ScrollViewGrid.InitView(BannerGrid, ViewCamera);
	}
	
	void CreateBanner(int scenario_no)
	{
		for( int i = 1; i < Main.Data.EpisodeList[ scenario_no ].EventReward.Count; i++ )
		{
			GameObject obj = GameObject.Instantiate(BannerBase);
			obj.transform.SetParent(BannerGrid, false);
			obj.name = BannerBase.name;
		}
	}
	
	void SettingBanner(int scenario_no)
	{
		for (int i = 0; i < Main.Data.EpisodeList[ scenario_no ].EventReward.Count; i++)
		{
			// Walks the reward list backwards, so with three rewards, banners 0, 1 and 2 show
			// rewards 2, 1 and 0.
			int idx = Main.Data.EpisodeList[ scenario_no ].EventReward.Count - 1 - i;
			net.MasterEventReward data = Main.Data.EpisodeList[ scenario_no ].EventReward[ idx ];
			
			Transform banner = BannerGrid.GetChild( i );
			Transform iconParasus = banner.GetChild(1);
			Transform labelObj = banner.GetChild(2);

			// The title image and item text are filled only while logged in; otherwise the banner
			// keeps its earlier content.
			if (Logined.Instance.IsLogined)                             
			{
				net.ResponseMasterGetList master_data = WebMasterData.Instance.Master;
				if(master_data != null && master_data.masterTitle != null)
				{
						net.MasterTitle title_data = master_data.masterTitle.Find(x => x.id == data.title_id);
						if(title_data != null)
						{
							iconParasus.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureIdolRank( title_data.image_path );
						}
						else
						{
							MonoBehaviour.print("MasterTitle: id=[" + data.title_id + "] NotFind!");
						}
				}

				string item_name = WebMasterData.Instance.GetItemName(data.item_id);
				labelObj.GetComponent<UILabel>().text = item_name + "×" + data.item_count;
			}
		}
	}
	
	public void SetEnable(bool enable)
	{
		UiRoot.SetActive(enable);
		
		if (enable == false)
		{
			List<GameObject> delete_list = new List<GameObject>();
			
			// Keeps the index-0 banner as the first slot for the next MakeHud. Destroy takes
			// effect at the end of the frame, so childCount stays unchanged until then.
			for( int i = 1; i < BannerGrid.childCount ; i++ )
			{
				delete_list.Add(BannerGrid.GetChild(i).gameObject);
			}
			
			foreach(GameObject child in delete_list)
			{
				Destroy(child);
			}
		}
		else
		{
			BannerGrid.GetComponent<UIGrid>().Reposition();
		}
	}
}
