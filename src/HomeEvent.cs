/*
 * Decides where an event, a weekly quest stage or a sub-scenario stage stands in time, using the
 * current Japan time from DateTimeHelper, and runs the rotating event banner on the home screen.
 * The static checks need a login: when logged out they return fixed results (Before, NotEvent,
 * NotQuestStage, NotSubScenario or an empty path). Init fills HomeData.Event and then sets up the
 * banner, which Update fades in, holds, fades out and advances through the events in a loop.
 * HomeMain calls Init and reads the shown event through GetDspEventData.
 */
using UnityEngine;

public class HomeEvent : MonoBehaviour
{
	#region Publicメソッド
	/// <summary>
	/// The values follow an event's life: announce_at, open_at, close_at and end_at mark the
	/// borders between Before, Announce, Open, Close and End.
	/// </summary>
	public enum TimeRangeT
	{
		NotEvent = 0,	// 非イベント
		Before   = 1,	// イベント前
		Announce = 2,	// アナウンス中
		Open     = 3,	// 開催中
		Close    = 4,	// 終了後
		End      = 5,	// 完全終了
	}

	public enum WeeklyQuestT
	{
		NotQuestStage = 0,	// クエスト出撃用ステージではない
		MatchDay      = 1,	// 今日が該当日
		NoMatch       = 2,	// 今日は該当日でない
	}

	public enum SubScenarioT
	{
		NotSubScenario = 0,	// サブシナリオではない
		Open           = 1,	// オープン中
		Close          = 2,	// クローズ
	}

	public enum BannerTypeT
	{
		Home   = 0,
		Select = 1,
		Detail = 2,
	}

	public static TimeRangeT GetEventTimeRange(net.MasterEvent evt)
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中
		 // 時間判定
			System.DateTime now_time    = sspackage.DateTimeHelper.JstNow();
			System.DateTime announce_at = sspackage.DateTimeHelper.ConvertStringDate(evt.announce_at);
			System.DateTime open_at     = sspackage.DateTimeHelper.ConvertStringDate(evt.open_at);
			System.DateTime close_at    = sspackage.DateTimeHelper.ConvertStringDate(evt.close_at);
			System.DateTime end_at      = sspackage.DateTimeHelper.ConvertStringDate(evt.end_at);
			// Checks run in time order, so each IsInRange only has to place the time in one
			// window; a time that falls in none of them returns End.
			if (now_time < announce_at)
			{
				return TimeRangeT.Before;
			}
			else if (sspackage.DateTimeHelper.IsInRange(now_time, announce_at, open_at) == true)
			{
				return TimeRangeT.Announce;
			}
			else if (sspackage.DateTimeHelper.IsInRange(now_time, open_at, close_at) == true)
			{
				return TimeRangeT.Open;
			}
			else if (sspackage.DateTimeHelper.IsInRange(now_time, close_at, end_at) == true)
			{
				return TimeRangeT.Close;
			}
			return TimeRangeT.End;
		}
		else
		{// ログインしてない
			// Logged out, every event reads as not yet announced.
			return TimeRangeT.Before;
		}
	}

	public static TimeRangeT GetEventTimeRange(net.MasterStage stage)
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中
			// Only category 3 stages with an event id count as events; any other stage, or an
			// event id missing from the master list, yields NotEvent.
			if (stage.category == 3 &&				// イベントである
				string.IsNullOrEmpty(stage.event_id) == false
			)
			{
				net.ResponseMasterGetList Master = WebMasterData.Instance.Master;
				if (Master != null && Master.masterEvent != null)
				{
					net.MasterEvent evt = Master.masterEvent.Find(a => a.id == stage.event_id);
					if (evt != null)
					{
						return GetEventTimeRange(evt);
					}
					else
					{
						print("masterEvent: id=" + stage.event_id + " NotFind!");
					}
				}
			}
		}
		return (TimeRangeT.NotEvent);
	}

	/// <summary>
	/// Builds a banner path from the banner id's base path, a size suffix and a state suffix.
	/// Example: a Select banner for an event that is open now gives the base path + "_S" + "_st".
	/// </summary>
	public static string GetEventTimeRangeBannerPath(net.MasterEvent evt, BannerTypeT banner)
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中
			string banner_id = string.Empty;
			string size_suffix = string.Empty;
			switch (banner)
			{
			case BannerTypeT.Home:
				banner_id = evt.home_banner_id;
				size_suffix = "_L";
				break;
			case BannerTypeT.Select:
				banner_id = evt.event_select_banner_id;
				size_suffix = "_S";
				break;
			case BannerTypeT.Detail:
				banner_id = evt.event_info_banner_id;
				size_suffix = "_L";
				break;
			}
			if (string.IsNullOrEmpty(banner_id) == false)
			{
				string path = WebMasterData.Instance.GetBannerImagePath(banner_id);
				if (string.IsNullOrEmpty(path) == false)
				{
					path += size_suffix;
					// Before and Announce share one image, as do Close and End; the event overload
					// never returns NotEvent, so no suffix is skipped.
					switch (GetEventTimeRange(evt))
					{
					case TimeRangeT.Before:
					case TimeRangeT.Announce:
						path += "_yo";
						break;
					case TimeRangeT.Open:
						path += "_st";
						break;
					case TimeRangeT.Close:
					case TimeRangeT.End:
						path += "_en";
						break;
					}
					return path;
				}
			}
			// Reached when the banner id is empty or no base path is found; the caller then gets
			// an empty string.
			print("Event=" + evt.id + " BannerId=[" + banner_id + "] no find master");
		}
		return (string.Empty);
	}

	public static WeeklyQuestT GetWeeklyQuest(net.MasterStage stage)
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中
			if (stage.condition_week != 0)
			{// 週毎クエストである
				System.DateTime now_time = sspackage.DateTimeHelper.JstNow();
				// DayOfWeek counts Sunday as 0; moving it to 7 gives Monday 1 through Sunday 7, so
				// a condition_week of 7 matches on Sunday.
				int day_of_week = (int)now_time.DayOfWeek;
				if (day_of_week == 0)
				{
					day_of_week += 7;
				}

				if (stage.condition_week == day_of_week)
				{
					return WeeklyQuestT.MatchDay;
				}
				else
				{
					return WeeklyQuestT.NoMatch;
				}
			}
		}
		return WeeklyQuestT.NotQuestStage;
	}

	public static SubScenarioT GetSubScenario(net.MasterStage stage)
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中
			// Stages with a weekly condition are left out here; GetWeeklyQuest reports on those.
			if (stage.category == 2 &&					// サブシナリオである
				stage.condition_week == 0				// 週毎クエストでない
			)
			{
				// 時間判定
				if (string.IsNullOrEmpty(stage.open_at) == false &&
					string.IsNullOrEmpty(stage.close_at) == false
				)
				{
					System.DateTime now_time = sspackage.DateTimeHelper.JstNow();
					System.DateTime open_at  = sspackage.DateTimeHelper.ConvertStringDate(stage.open_at);
					System.DateTime close_at = sspackage.DateTimeHelper.ConvertStringDate(stage.close_at);
					if (sspackage.DateTimeHelper.IsInRange(now_time, open_at, close_at) == true)
					{
						return SubScenarioT.Open;
					}
					return SubScenarioT.Close;
				}
				// If open_at or close_at is empty, the sub-scenario has no time limit and is
				// always Open.
				return SubScenarioT.Open;
			}
		}
		return SubScenarioT.NotSubScenario;
	}

	/// <summary>
	/// Needs a non-empty Data.Event; returns the event whose banner is currently shown.
	/// </summary>
	public net.MasterEvent GetDspEventData()
	{
		return Data.Event[DspEvent].Event;
	}

	#endregion

	public GameObject BannerRoot;
	public float SlidePos = 400;
	public float SlideTime = 0.2f;

	public float DspTime = 4.0f;		// 次のイベントバナーを表示開始するまで
	public float FadeTime = 0.4f;		// フェードイン、アウトにかける時間

	private HomeData Data;

	/// <summary>
	/// Banner step: 0 loads the texture, 1 fades in, 2 holds, 3 fades out, 100 stays still.
	/// </summary>
	private int ProcCnt;

	private float FadeTimer;
	private float DspTimer;
	private UITexture EventTex;
	private int DspEvent;

	private void Awake()
	{
		Data = GetComponent<HomeData>();
	}

	public void Init()
	{
		Data.InitEvent();

		InitBanner();
	}

	private void InitBanner()
	{
		if (Data.Event.Count > 0)
		{
			// The banner texture is found by position: the first child of BannerRoot's first
			// child.
			EventTex = BannerRoot.transform.GetChild(0).GetChild(0).GetComponent<UITexture>();
			EventTex.color = new Color(1, 1, 1, 0);

			// The tween stays off until SlideIn or SlideOut sets it up.
			BannerRoot.GetComponent<TweenPosition>().enabled = false;
		}
		else
		{
			// With no events the banner is hidden, and Update and the slide and collider methods
			// all do nothing.
			BannerRoot.SetActive(false);
		}
	}

	private void Update()
	{
		if (Data.Event.Count > 0)
		{
			switch (ProcCnt)
			{
			// イベントバナー生成
			case 0:
			{
				// Logged out, no texture is loaded, but the fade steps still run.
				if (Logined.Instance.IsLogined == true)
				{// ログイン中
					string banner_path = HomeEvent.GetEventTimeRangeBannerPath(Data.Event[DspEvent].Event, HomeEvent.BannerTypeT.Home);
					EventTex.mainTexture = CommonResourceLoad.LoadTextureBanner(banner_path);
				}
				FadeTimer = 0;
				ProcCnt++;
				break;
			}
			// バナー表示開始
			case 1:
			{
				FadeTimer += Time.deltaTime;
				if (FadeTimer > FadeTime)
				{
					DspTimer = 0;
					// With one event the banner stays fully shown at step 100 and never rotates.
					if (Data.Event.Count == 1)
					{
						ProcCnt = 100;
					}
					else
					{
						ProcCnt++;
					}
				}
				// Example: with FadeTime 0.4 and FadeTimer 0.1, alpha is 0.25; the clamp keeps the
				// last frame's overshoot at 1.
				float alpha = Mathf.Clamp(FadeTimer / FadeTime, 0.0f, 1.0f);
				EventTex.color = new Color( 1, 1, 1, alpha );
				break;
			}
			// バナー表示中
			case 2:
			{
				DspTimer += Time.deltaTime;
				if (DspTimer > DspTime)
				{
					FadeTimer = 0;
					ProcCnt++;
				}
				break;
			}
			// 次のバナーへFade
			case 3:
			{
				FadeTimer += Time.deltaTime;
				if (FadeTimer > FadeTime)
				{
					// Wraps to the first event: with 3 events, index 2 becomes 0, and step 0 then
					// loads its texture.
					DspEvent = (DspEvent + 1) % Data.Event.Count;
					ProcCnt = 0;
				}
				float alpha = Mathf.Clamp( FadeTimer / FadeTime, 0.0f, 1.0f );
				// Alpha runs from 1 down to 0 as the current banner fades out.
				EventTex.color = new Color( 1, 1, 1, 1 - alpha );
				break;
			}
			case 100:
				break;
			}
		}
	}

	public void SlideOut()
	{
		if (Data.Event.Count > 0)
		{
			TweenPosition tp  = BannerRoot.GetComponent<TweenPosition>();
			tp.enabled = true;
			// Both slides start from the current position, so each call moves the banner SlidePos
			// relative to wherever it is now.
			tp.from = BannerRoot.transform.localPosition;
			tp.to   = BannerRoot.transform.localPosition - new Vector3( SlidePos, 0, 0 );
			tp.duration = SlideTime;
			tp.ResetToBeginning();
		}
	}

	public void SlideIn()
	{
		if (Data.Event.Count > 0)
		{
			TweenPosition tp  = BannerRoot.GetComponent<TweenPosition>();
			tp.enabled = true;
			tp.from = BannerRoot.transform.localPosition;
			tp.to   = BannerRoot.transform.localPosition + new Vector3( SlidePos, 0, 0 );
			tp.duration = SlideTime;
			tp.ResetToBeginning();
		}
	}

	public void SetBannerColliderEnable(bool enable)
	{
		if (Data.Event.Count > 0)
		{// バナーがある
			// Each direct child of BannerRoot must carry a BoxCollider.
			for (int i = 0; i < BannerRoot.transform.childCount; i++)
			{// UIButton
				BannerRoot.transform.GetChild(i).GetComponent<BoxCollider>().enabled = enable;
			}
		}
	}
}
