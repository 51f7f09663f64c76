/*
 * Fills the event ranking screen for one episode. The upper part shows the event banner, stamina
 * cost and timing labels chosen by HomeEvent.GetEventTimeRange. The lower part shows the user's
 * current reward tier, its title image, the user's score and the points still needed. Comparisons
 * with <= and >= rely on the TimeRangeT ordering, in which Announce comes before Open and End
 * comes after it. OnHud also opens the shared header and footer.
 */
using UnityEngine;
using net;

public class StoryEventRanking : MonoBehaviour
{
	public GameObject UiRoot;
	public Transform EventObj;
	public Transform RankingObj;
	
	StoryMain Main;
	
	void Awake()
	{
		Main = GetComponent<StoryMain>();
	}
	
	public void OnHud()
	{
		Main.SetUiRoot(StoryMain.ModeT.EventRanking);
		Main.SetObjs(StoryMain.ModeT.EventRanking);

		Header.Instance.Open();
		Footer.Instance.Open(true);
	}
	
	public void MakeHud(int data_idx)
	{
		MasterEvent event_data = Main.Data.EpisodeList[ data_idx ].Event;
		System.Collections.Generic.List<MasterEventReward> list = Main.Data.EpisodeList[ data_idx ].EventReward;
		// Stamina is taken from the first chapter, so the episode needs at least one chapter.
		StoryScenarioData.ChapterInfoT scenario_data = Main.Data.EpisodeList[ data_idx ].Chapter[ 0 ];

		HomeEvent.TimeRangeT range_type = HomeEvent.GetEventTimeRange(event_data);

		//Event
		Transform banner = EventObj.GetChild(0);
		Transform event_title = EventObj.GetChild(1);
		Transform label_failed = EventObj.GetChild(2);
		Transform stamina = EventObj.GetChild(3);
		Transform period_label = EventObj.GetChild(4);
		Transform begin_label = EventObj.GetChild(5);
		Transform guide_obj = EventObj.GetChild(6);

		UITexture banner_tex = banner.GetComponent<UITexture>();

		string banner_path = HomeEvent.GetEventTimeRangeBannerPath(event_data, HomeEvent.BannerTypeT.Detail);
		banner_tex.mainTexture = CommonResourceLoad.LoadTextureBanner(banner_path);

		event_title.gameObject.SetActive(range_type == HomeEvent.TimeRangeT.Open);

		label_failed.gameObject.SetActive(range_type <= HomeEvent.TimeRangeT.Open);

		stamina.gameObject.SetActive(range_type == HomeEvent.TimeRangeT.Open);
		// Texts are set even on labels that are hidden, so they are already filled in whichever
		// range applies.
		stamina.GetChild(0).GetComponent<UILabel>().text = scenario_data.Stage.stamina.ToString();

		period_label.gameObject.SetActive(range_type == HomeEvent.TimeRangeT.Open);
		string label = "あと" + Main.GetLeftTime(event_data.close_at);
		period_label.GetComponent<UILabel>().text = label;

		begin_label.gameObject.SetActive(range_type <= HomeEvent.TimeRangeT.Announce);
		string label2 = "スタートまであと" + Main.GetLeftTime(event_data.open_at);
		begin_label.GetComponent<UILabel>().text = label2;

		// The guide and its three messages appear only from End onward.
		guide_obj.gameObject.SetActive(range_type >= HomeEvent.TimeRangeT.End);
		guide_obj.GetChild(0).GetComponent<UILabel>().text = WebMasterData.Instance.GetMessage(199);
		guide_obj.GetChild(1).GetComponent<UILabel>().text = WebMasterData.Instance.GetMessage(200);
		guide_obj.GetChild(2).GetComponent<UILabel>().text = WebMasterData.Instance.GetMessage(201);



		//Ranking
		Transform my_title_parasus_obj = RankingObj.GetChild(0);
		Transform my_title_label_obj = RankingObj.GetChild(1);
		Transform my_coin_label_obj = RankingObj.GetChild(2);
		Transform next_coin_obj  = RankingObj.GetChild(3);

		// Up to and including Open, the tier view is shown; later ranges replace all four fields
		// with one message.
		if (range_type <= HomeEvent.TimeRangeT.Open)
		{
			my_title_parasus_obj.GetChild(0).gameObject.SetActive(true);
			my_title_parasus_obj.GetChild(1).gameObject.SetActive(false);
		
			// A stored score that belongs to another event counts as 0 here.
			int my_score = 0;
			if (event_data.id == UserPrefs.Instance.User.EventScoreInfo.eventId)
			{
				my_score = UserPrefs.Instance.User.EventScoreInfo.score;
			}
			else
			{
				MonoBehaviour.print("EventId=" + event_data.id + ": No Find EventScoreInfo!");
			}

			int reward_idx = 0;
			// Uses the same tier search as the reward panel: the first tier whose point is at
			// least the score, clamped to the last tier.
			for (; reward_idx < list.Count; reward_idx++)
			{
				if (my_score <= list[reward_idx].point)
				{
					break;
				}
			}
			reward_idx = Mathf.Clamp(reward_idx, 0, list.Count - 1);
			
			// The tier title, reward and score fields are filled only while logged in; otherwise
			// they keep their earlier content.
			if (Logined.Instance.IsLogined)  
			{				
				net.ResponseMasterGetList master_data = WebMasterData.Instance.Master;
				if(master_data != null && master_data.masterTitle != null)
				{
						// Looks up the tier's title by id in the master title list. A missing
						// entry leaves the texture unchanged and only logs.
						net.MasterTitle title_data = master_data.masterTitle.Find(x => x.id == list[reward_idx].title_id);
						if(title_data != null)
						{
							my_title_parasus_obj.GetChild(0).GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureIdolRank( title_data.image_path );
						}
						else
						{
							MonoBehaviour.print("MasterTitle: id=[" + list[reward_idx].title_id + "] NotFind!");
						}
				}

                string item_name = WebMasterData.Instance.GetItemName(list[reward_idx].item_id);
                my_title_label_obj.GetComponent<UILabel>().text = item_name + "×" + list[reward_idx].item_count;

                
                int score = 0;
                // This repeats the outer range check, so inside this branch the score label is
                // always shown.
                my_coin_label_obj.gameObject.SetActive(range_type <= HomeEvent.TimeRangeT.Open);
                if (event_data.id == UserPrefs.Instance.User.EventScoreInfo.eventId)
                {
                	score = UserPrefs.Instance.User.EventScoreInfo.score;
                	MonoBehaviour.print("EventId=" + event_data.id + " Score=" + score);
                }
                else
                {
                	MonoBehaviour.print("EventId=" + event_data.id + ": No Find EventScoreInfo!");
                }
                my_coin_label_obj.GetComponent<UILabel>().text = score + "いいね❤";

                // Points still needed to reach the chosen tier. With tiers at 100 and 300 and a
                // score of 250, the tier is index 1 and 50 remains.
                int next_point = list[reward_idx].point - score;
                next_coin_obj.GetComponent<UILabel>().text = next_point + "いいね❤";

			}
		}
		else
		{
			string event_term_end = WebMasterData.Instance.GetMessage(202);
			my_title_parasus_obj.GetChild(0).gameObject.SetActive(false);
			my_title_parasus_obj.GetChild(1).gameObject.SetActive(true);
			my_title_parasus_obj.GetChild(1).GetComponent<UILabel>().text = event_term_end;
			my_title_label_obj.GetComponent<UILabel>().text = event_term_end;
			my_coin_label_obj.GetComponent<UILabel>().text = event_term_end;
			next_coin_obj.GetComponent<UILabel>().text = event_term_end;
		}
	}
	
	public void SetEnable(bool enable)
	{
		UiRoot.SetActive(enable);
	}
}
