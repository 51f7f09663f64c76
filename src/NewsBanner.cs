/*
 * Builds one banner per news entry under a grid by cloning a template, then fills each banner's
 * image, date label and unread marker from the NewsData on the same GameObject. Throughout, banner
 * i is grid child i and matches News[i], so every banner needs a fixed layout: child 0 holds the
 * texture, child 1's child 0 the date label and child 1's child 1 the unread marker. Init runs
 * creation, filling and scroll reset in that order and reports whether no banner is visible.
 */
using System;
using UnityEngine;
using sspackage;

public class NewsBanner : MonoBehaviour
{
	// UI.
	public Transform			BannerGrid;
	public GameObject			BannerBase;
	public Camera				ViewCamera;
	// Data.
	private NewsData			Data;



	private void Awake()
	{
		Data = GetComponent<NewsData>();
	}

	// バナーデータがない場合.
	public bool IsNoneData()
	{
		bool result = true;

		// Also returns true when News is empty, since the loop never runs; OffBanner can hide
		// children and make this true later.
		for ( int i = 0; i < Data.News.Count; ++i ) {
			if ( BannerGrid.GetChild(i).gameObject.activeSelf == true ) {
				result = false;
				break;
			}
		}

		return result;
	}

	// 初期化.
	public bool Init()
	{
		// バナーの作成.
		CreateBanner();

		// バナーのセッティング.
		SettingBanner();

		// ScrollViewのリセット.
		ResetScrollView();

		return IsNoneData();
	}

	// バナー画像の作成.
	private void CreateBanner()
	{
		// バナーの登録数だけ画像を登録.
		for ( int i = 1; i < Data.News.Count; ++i ) {
			GameObject banner = GameObject.Instantiate( BannerBase );
			// 親の設定.
			banner.transform.SetParent( BannerGrid, false );
			// 名前の設定
			banner.name = BannerBase.name;
		}

		// データがない場合.
		if ( IsNoneData() == true ) {
			BannerBase.SetActive( false );
		}
	}

	// バナーのセッティング.
	private void SettingBanner()
	{
		for ( int i = 0; i < Data.News.Count; ++i ) {
			Transform banner = BannerGrid.GetChild(i);
			// 画像の設定.
			banner.GetChild(0).GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureBanner( Data.News[i].BannerImage, null );

			// 日時の設定.
			DateTime date = DateTimeHelper.FromUnixtime( Data.News[i].NoticeInfo.displayDate );
			string strDate = string.Empty;
			strDate += date.Year.ToString() + "/" + date.Month.ToString() + "/" + date.Day.ToString() + " ";
			// Only the minute is padded: month 3, day 7, hour 9 and minute 5 give "3/7 9:05" after
			// the year.
			strDate += date.Hour.ToString() + ":" + date.Minute.ToString("d02");
			banner.GetChild(1).GetChild(0).GetComponent<UILabel>().text = strDate;
		}

		// 新着の表示切り替え.
		RewriteBannerNew();
	}

	public void RewriteBannerNew()
	{
		// 既読の表示.未読の表示を取得.
		for ( int i = 0; i < Data.News.Count; ++i ) {
			Transform banner = BannerGrid.GetChild(i);
			// 表示切り替え.
			bool isNew = false;
			// Marked new only when the server flag is 0 and the entry has not been opened during
			// this visit.
			if ( Data.News[i].NoticeInfo.isRead == 0 && Data.News[i].IsRead == false ) {
				isNew = true;
			}
			banner.GetChild(1).GetChild(1).gameObject.SetActive(isNew);
		}
	}

	// ScrollViewのリセット.
	public void ResetScrollView()
	{
		ScrollViewGrid.InitView( BannerGrid, ViewCamera );
	}

	public void OffBanner( int idx )
	{
		BannerGrid.GetChild(idx).gameObject.SetActive(false);
	}

	public void SetBannerColliderEnable(bool enable)
	{
		// Uses childCount rather than News.Count, so every grid child must carry a BoxCollider.
		for ( int i = 0; i < BannerGrid.childCount; ++i ) {
			Transform banner = BannerGrid.GetChild(i);
			banner.GetComponent<BoxCollider>().enabled = enable;
		}
	}
}
