/*
 * Holds the list of news entries that the banner and main scripts index by position. When logged
 * in it builds one entry per notice in the user's saved notice list, in the same order, and
 * resolves each banner image path from master data; otherwise it fills seven fixed sample entries.
 * Init appends to News, and NewsBanner.Init reads the list afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using net;

public class NewsData : MonoBehaviour
{
	public class NewsT
	{
		/// <summary>
		/// Local read flag, set once the detail page has opened; it is separate from the server's
		/// NoticeInfo.isRead.
		/// </summary>
		public bool			IsRead = false;
		public string		BannerImage = string.Empty;
		public NoticeInfo	NoticeInfo = new NoticeInfo();
	}

	public List<NewsT> News = new List<NewsT>();

	// 初期化.
	public void Init()
	{
		// ログイン状態.
		if ( Logined.Instance.IsLogined == true ) {
			for ( int i = 0; i < UserPrefs.Instance.User.NoticeInfo.Count; ++i ) {
				var news = new NewsT();
				string bannerId = UserPrefs.Instance.User.NoticeInfo[i].bannerId;
				// An empty bannerId or an unresolved path leaves BannerImage as an empty string.
				if ( string.IsNullOrEmpty(bannerId) == false ) {
					string path = WebMasterData.Instance.GetBannerImagePath( bannerId );
					if ( string.IsNullOrEmpty( path ) == false ) {
						news.BannerImage = path;
					}
				}
				news.NoticeInfo = UserPrefs.Instance.User.NoticeInfo[i];
				News.Add(news);
			}
		// ログインしていない状態.
		} else {
			MakeDummyData();
		}
	}

	private void MakeDummyData()
	{
		// ダミーデータ.
		for ( int i = 0; i < 7; ++i ) {
			var news = new NewsT();
			switch ( i ) {
				case 0:
					news.BannerImage = "Event02_2_20160411_S_st";
					news.NoticeInfo.noticeId = 1;
					news.NoticeInfo.displayDate = 1464853763;
					news.NoticeInfo.isRead = 0;
					break;
				case 1:
					news.BannerImage = "banner_cam_log_S";
					news.NoticeInfo.noticeId = 2;
					news.NoticeInfo.displayDate = 1463853763;
					news.NoticeInfo.isRead = 1;
					break;
				case 2:
					news.BannerImage = "Event01_1_20160404_S_en";
					news.NoticeInfo.noticeId = 3;
					news.NoticeInfo.displayDate = 1462853763;
					news.NoticeInfo.isRead = 1;
					break;
				case 3:
					news.BannerImage = "Event01_1_20160404_S_st";
					news.NoticeInfo.noticeId = 4;
					news.NoticeInfo.displayDate = 1461853763;
					news.NoticeInfo.isRead = 1;
					break;
				case 4:
					news.BannerImage = "banner_ud01_S";
					news.NoticeInfo.noticeId = 5;
					news.NoticeInfo.displayDate = 1460853763;
					news.NoticeInfo.isRead = 1;
					break;
				case 5:
					news.BannerImage = "Event01_1_20160404_S_yo";
					news.NoticeInfo.noticeId = 6;
					news.NoticeInfo.displayDate = 1459853763;
					news.NoticeInfo.isRead = 1;
					break;
				case 6:
					news.BannerImage = "Event01_1_20160404_S_en";
					news.NoticeInfo.noticeId = 7;
					news.NoticeInfo.displayDate = 1458853763;
					news.NoticeInfo.isRead = 1;
					break;
			}
			News.Add(news);
		}
	}
}
