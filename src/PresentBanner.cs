/*
 * Builds and maintains the present banners under BannerGrid from the PresentData component on the
 * same object. Init clones the BannerBase template so there is one child per ItemList entry, fills
 * in each child's labels and icon, then rebuilds the scroll view. Child index idx stays paired
 * with ItemList[idx], because received presents are hidden rather than destroyed. The caller uses
 * IsNoneData and SetMasseItem to find the banners that remain, and uses the collider toggles to
 * lock input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PresentBanner : MonoBehaviour
{
    /// <summary>
    /// Number of days a present stays receivable; SettingBanner subtracts the elapsed whole days
    /// from it.
    /// </summary>
    private const int RECEIVE_MAX_DAY = 90;                 // 受取期限

    public Transform    BannerGrid;
    public GameObject   BannerBase;
    public Camera       ViewCamera;

    // -------------------- private --------------------

    private PresentData     Data;


    //============================================================
    //  イベント
    //============================================================
    // 生成
    private void Awake()
    {
        Data = GetComponent<PresentData>();
    }

    // NONEデータ（Blankデータ）判定
    public bool IsNoneData()
    {
        // Checks only the first ItemList.Count children and returns true when none of them is
        // active, so an empty ItemList gives true.
        bool is_none = true;
        for (int idx = 0; idx < Data.ItemList.Count; idx++) {
            if (BannerGrid.GetChild(idx).gameObject.activeSelf) {
                is_none = false;
                break;
            }
        }
        return is_none;
    }

    // 一括受取アイテムをセット
    public void SetMasseItem(ref List<int> items)
    {
        items.Clear();
        // Walks from the highest index down, so items ends up in descending index order, and
        // hidden banners are skipped; when ItemList is sorted newest first, this puts the oldest
        // presents first.
        for (int idx = Data.ItemList.Count - 1; idx >= 0; idx--) {
            if (BannerGrid.GetChild(idx).gameObject.activeSelf) {
                items.Add(idx);
            }
        }
    }

    // 生成＆設定
    public bool Init()
    {
        // Order matters here: SettingBanner indexes banners that CreateBanner made, and the scroll
        // view is laid out after they are filled.
        CreateBanner();
        SettingBanner();
        ResetScrollView();
        return IsNoneData();
    }

    // データ作成に合わせて生成
    void CreateBanner()
    {
        // The template itself is activated and serves as the first banner, and the loop adds one
        // clone for each further item, so three items give the template plus two clones; if
        // nothing ends up active, as with an empty list, the template is hidden again.
        BannerBase.SetActive( true );
        for (int idx = 1; idx < Data.ItemList.Count; idx++) {
            GameObject banner = Instantiate(BannerBase);
            banner.transform.SetParent(BannerGrid, false);

            banner.name = BannerBase.name;
        }
        if (IsNoneData()) {
            BannerBase.SetActive( false );
        }
    }

    // データ作成に合わせて設置
    void SettingBanner()
    {
        for (int idx = 0; idx < Data.ItemList.Count; idx++) {
            Transform banner = BannerGrid.GetChild(idx);

            // Children 1 to 5 are the icon, name, message, date and remaining days. Item type 1
            // loads an item icon, type 3 loads a character icon, and any other type leaves the
            // texture as it was.
            UITexture icon = banner.GetChild(1).GetComponent<UITexture>();
            switch (Data.ItemList[idx].Present.itemType) {
            case 1:
                icon.mainTexture = CommonResourceLoad.LoadTextureItemIcon(Data.ItemList[idx].Present.itemId);
                break;
            case 3:
                icon.mainTexture = CharacterData.LoadCharaTexture(Data.ItemList[idx].Present.itemId, CharacterData.CharaTexType.ICON);
                break;
            }

            UILabel name_label = banner.GetChild(2).GetComponent<UILabel>();
            name_label.text = Data.ItemList[idx].Name;

            UILabel message_label = banner.GetChild(3).GetComponent<UILabel>();
            message_label.text = Data.ItemList[idx].Present.message;

            DateTime recv_time = sspackage.DateTimeHelper.FromUnixtime( Data.ItemList[idx].Present.receiveTime );

            // Month and day are not padded, while hour and minute use two digits, so hour 7 and
            // minute 4 show as 07:04.
            string disp_date  = "獲得日時 " + recv_time.Year + "/" + recv_time.Month + "/" + recv_time.Day + " ";
                   disp_date += recv_time.Hour.ToString( "d02" ) + ":" + recv_time.Minute.ToString( "d02" );

            UILabel receive_time_label = banner.GetChild(4).GetComponent<UILabel>();
            receive_time_label.text = disp_date;

            TimeSpan diff_time = sspackage.DateTimeHelper.GetDiffTime( Data.ItemList[idx].Present.receiveTime );
            // Days is the whole-day part of the span, so 10 days and 5 hours gives 90 - 10 = 80
            // and shows あと80日; a span over 90 days gives a negative number.
            int reset_date = RECEIVE_MAX_DAY - diff_time.Days;
            string disp_reset_time = "あと" + reset_date.ToString() + "日";

            UILabel reset_time_label = banner.GetChild(5).GetComponent<UILabel>();
            reset_time_label.text = disp_reset_time;
        }
    }

    //--------------------
    // スクロールビュー初期化
    //--------------------
    public void ResetScrollView()
    {
        ScrollViewGrid.InitView( BannerGrid, ViewCamera );
    }

    //--------------------
    // バナー消去
    //--------------------
    public void OffBanner(int idx)
    {
        // Hiding instead of destroying keeps the remaining children at their ItemList indices.
        BannerGrid.GetChild(idx).gameObject.SetActive( false );
    }

    //--------------------
    // バナーコライダ操作
    //--------------------
    public void SetBannerColliderEnable(bool enable)
    {
        for (int idx = 0; idx < BannerGrid.childCount; idx++) {
            BannerGrid.GetChild(idx).GetComponent<BoxCollider>().enabled = enable;
        }
    }

    //--------------------
    // ボタンコライダ操作
    //--------------------
    public void SetButtonColliderEnable(bool enable)
    {
        for (int idx = 0; idx < BannerGrid.childCount; idx++) {
            // Child 6 of each banner carries the receive button's collider.
            BannerGrid.GetChild(idx).GetChild( 6 ).GetComponent<BoxCollider>().enabled = enable;
        }
    }

}
