/*
 * Builds the scenario selection banner list from the episode list held by StoryMain's data.
 * MakeHud first makes the number of BannerGrid children match the number of episodes, then fills
 * each banner by index and category, and then starts the scroll view. The children must exist
 * before SettingBanner looks them up by index, so CreateBanner has to run first. OnHud switches
 * StoryMain into ScenarioSelect mode. SetEnable shows or hides the whole root, and
 * SetColliderEnable turns the banner click colliders on or off.
 */
using UnityEngine;

/// <summary>
/// 選択画面
/// </summary>
public class StoryScenarioSelect : MonoBehaviour
{
    //---------------------------------------------------------

    public GameObject   UiRoot;

    public Transform    BannerGrid;
    public GameObject   BannerBase;
    public Camera       ViewCamera;

    /// <summary>
    /// Main is taken from the same GameObject in Awake, and every banner method reads episodes
    /// through it.
    /// </summary>
    StoryMain           Main;

    //---------------------------------------------------------

    /// <summary>
    /// 起動
    /// </summary>
    void Awake()
    {
        Main = GetComponent<StoryMain>();
    }

    public void OnHud()
    {
        Main.SetUiRoot(StoryMain.ModeT.ScenarioSelect);
        Main.SetObjs(StoryMain.ModeT.ScenarioSelect);
    }


    public void MakeHud()
    {
        CreateBanner();
        SettingBanner();

        ScrollViewGrid.InitView(BannerGrid, ViewCamera);
    }

    void CreateBanner()
    {
        // Child 0 of the grid is treated as the banner that already exists, so clones of
        // BannerBase are only added from index 1 on.
        if (Main.Data.EpisodeList.Count > 0) {
            BannerBase.SetActive(true);
            // For example, with 4 episodes and a grid holding 1 child, 3 clones are added, giving
            // 4 banners.
            for (int i = 1; i < Main.Data.EpisodeList.Count; i++) {
                if (i >= BannerGrid.childCount) {
                    GameObject obj = Object.Instantiate (BannerBase);
                    obj.transform.SetParent(BannerGrid, false);
                    obj.name = BannerBase.name;
                }
            }
            // Object.Destroy takes effect at the end of the frame, so childCount does not drop
            // during this loop. SettingBanner only touches indices below the episode count, so it
            // does not reach the doomed children.
            for (int i = Main.Data.EpisodeList.Count; i < BannerGrid.childCount; i++) {
                Object.Destroy(BannerGrid.GetChild(i).gameObject);
            }
        } else {
            // With no episodes, every banner but child 0 is removed and the template is hidden.
            for (int i = 1; i < BannerGrid.childCount; i++) {
                Object.Destroy(BannerGrid.GetChild(i).gameObject);
            }
            BannerBase.SetActive(false);
        }
    }

    void SettingBanner()
    {
        for (int i = 0; i < Main.Data.EpisodeList.Count; i++) {
            StoryScenarioData.EpisodeInfoT ep = Main.Data.EpisodeList[i];
            // MakeEpisodeList creates each episode with at least one chapter, so Chapter[0]
            // exists; after sorting it is the highest section.
            StoryScenarioData.ChapterInfoT cp = Main.Data.EpisodeList[i].Chapter[0];

            // The banner's child order is fixed: header, text, background, shop icon, the finish
            // mark inside child 4, scroll icon and chapter count. Reordering the prefab breaks
            // these lookups.
            Transform BannerObj = BannerGrid.GetChild(i);
            Transform ImageHeader = BannerObj.GetChild(0);
            Transform BannerText = BannerObj.GetChild(1);
            Transform BannerImage = BannerObj.GetChild(2);
            Transform BannerShopIcon = BannerObj.GetChild(3);
            Transform ImageFinish = BannerObj.GetChild(4).GetChild(2);
            Transform ScrollIcon = BannerObj.GetChild(5);
            Transform ChapterCount = BannerObj.GetChild(6);

            UITexture ut = ImageHeader.GetComponent<UITexture>();
            switch (ep.Category) {
                case 1:     // メイン
                    // Without a login, the header texture is left as it was.
                    if ( Logined.Instance.IsLogined == true ) {
                        ut.mainTexture = CommonResourceLoad.LoadTextureBanner(ep.BannerImage, null);
                    }
                    break;
                case 2:     // サブ
                    if ( Logined.Instance.IsLogined == true ) {
                        ut.mainTexture = CommonResourceLoad.LoadTextureBanner(ep.BannerImage, null);
                    }
                    break;
                case 3:     // イベント
                    if ( Logined.Instance.IsLogined == true ) {
                        // The event banner image comes from the event's own data rather than from
                        // BannerImage.
                        string banner = HomeEvent.GetEventTimeRangeBannerPath(ep.Event, HomeEvent.BannerTypeT.Select);
                        ut.mainTexture = CommonResourceLoad.LoadTextureBanner(banner, null);
                    }
                    break;
            }

            switch (ep.Category) {        // テキスト表示
                case 1:     // メイン
                case 3:     // イベント
                    BannerText.gameObject.SetActive(false);
                    break;
                case 2:     // サブ
                    // For sub stories, OpenText holds the condition_message1 of the episode's
                    // first chapter in StoryList.
                    BannerText.GetComponent<UILabel>().text = ep.OpenText;
                    BannerText.gameObject.SetActive(true);
                    break;
            }

            switch (ep.Category) {        // バナー背景
                case 1:     // メイン
                case 3:     // イベント
                    BannerImage.GetComponent<UISprite>().spriteName = "ADV_panel_00";
                    break;
                case 2:     // サブ
                    // The background for a weekday sub story differs from the one for a normal sub
                    // story.
                    if (cp.Stage.condition_week == 0) {
                        BannerImage.GetComponent<UISprite>().spriteName = "ADV_panel_01";
                    } else {
                        BannerImage.GetComponent<UISprite>().spriteName = "ADV_panel_02";
                    }
                    break;
            }

            switch (ep.Category) {        // ショップ表示
                case 1:     // メイン
                    BannerShopIcon.GetComponent<UISprite>().spriteName = "ADV_icon_00";
                    BannerShopIcon.GetComponent<Animator>().enabled = false;
                    BannerShopIcon.gameObject.SetActive(true);
                    break;
                case 2:     // サブ
                    if (cp.Stage.condition_week == 0) {
                        BannerShopIcon.GetComponent<UISprite>().spriteName = "ADV_icon_01";
                    } else {
                        BannerShopIcon.GetComponent<UISprite>().spriteName = "ADV_icon_02";
                    }
                    BannerShopIcon.GetComponent<Animator>().enabled = false;
                    BannerShopIcon.gameObject.SetActive(true);
                    break;
                case 3:     // イベント
                    BannerShopIcon.GetComponent<UISprite>().spriteName = "ADV_icon_03";
                    // Only the event icon has its Animator turned on.
                    BannerShopIcon.GetComponent<Animator>().enabled = true;
                    BannerShopIcon.gameObject.SetActive(true);
                    break;
            }

            switch (ep.Category) {        // Nowマークの表示切替
                case 1:     // メイン
                    // Only completed main episodes show the finish mark. If every chapter has
                    // GalleryState 1 or 2, the mark is "ADV_finish2". One chapter with 0, for
                    // example states 2, 1, 0, gives "ADV_finish".
                    if (ep.Complete == true) {
                        ImageFinish.gameObject.SetActive(true);
                        bool col = true;
                        foreach (StoryScenarioData.ChapterInfoT chw in ep.Chapter) {
                            if (chw.GalleryState == 1 || chw.GalleryState == 2) {
                                // 該当する場合は、COLの文字となる
                                continue;
                            } else {
                                col = false;
                            }
                        }
                        string sprite_name = string.Empty;
                        if (col == true) {
                            sprite_name = "ADV_finish2";
                        } else {
                            sprite_name = "ADV_finish";
                        }
                        ImageFinish.GetComponent<UISprite>().spriteName = sprite_name;
                    } else {
                        ImageFinish.gameObject.SetActive(false);
                    }
                    break;
                default:
                    ImageFinish.gameObject.SetActive(false);
                    break;
            }
            switch (ep.Category) {        // スクロールマークの表示切替
                case 1:     // メイン
                    ScrollIcon.gameObject.SetActive(false);
                    break;
                case 2:     // サブ
                    ScrollIcon.gameObject.SetActive(false);
                    break;
                case 3:     // イベント
                    ScrollIcon.gameObject.SetActive(true);
                    break;
            }

            if (ep.Category == 1) {        // 現在メインストーリー解放エピソード数
                ChapterCount.gameObject.SetActive(true);
                // This shows open chapters over the master total; for example, the sample main
                // episode shows "3/3".
                ChapterCount.GetComponent<UILabel>().text = ep.ChapterOpenCnt.ToString() + "/" + ep.ChapterMax.ToString();
            } else {
                ChapterCount.gameObject.SetActive(false);
            }
        }
    }

    // --------------------------------

    public void SetEnable(bool enable)
    {
        UiRoot.SetActive(enable);
    }

    public void SetColliderEnable(bool enable)
    {
        for (int i = 0; i < BannerGrid.childCount; i++) {
            Transform childTrans = BannerGrid.GetChild(i);
            // Every child is expected to carry a BoxCollider.
            childTrans.GetComponent<BoxCollider>().enabled = enable;
        }
    }
}
