/*
 * Fills the event detail panel and the event reward panel from one episode's event data. MakeHud
 * sets the banner and title, lays out one reward icon per reward in a row centred on zero, and
 * picks which timing labels appear from HomeEvent.GetEventTimeRange. MakeReward finds the reward
 * tier that the user's score falls into and shows that tier's reward. It also draws progress
 * toward that tier as a percentage and a bar width. Both methods read the episode at the given
 * index of Main.Data.EpisodeList.
 */
using UnityEngine;

public class StoryEventDetail : MonoBehaviour
{
	public GameObject UiRoot;
	public Transform DetailObj;
	public Transform EventReward;

	StoryMain Main;
	/// <summary>
	/// Full width of the progress bar, captured from the sprite on the first MakeReward call; zero
	/// means it has not been captured yet.
	/// </summary>
	int BarWidth;
	public int GetCardIconWidth = 110;

	void Awake()
	{
		Main = GetComponent<StoryMain>();
	}

	public void OnHud()
	{
		Main.SetUiRoot(StoryMain.ModeT.EventDetail);
		Main.SetObjs(StoryMain.ModeT.EventDetail);
	}

	public void MakeHud(int data_idx)
	{
		net.MasterEvent event_data= Main.Data.EpisodeList[ data_idx ].Event;
		System.Collections.Generic.List<net.MasterEventReward> event_reward = Main.Data.EpisodeList[ data_idx ].EventReward;

		HomeEvent.TimeRangeT range_type = HomeEvent.GetEventTimeRange(event_data);

		//Event
		Transform banner = DetailObj.GetChild(0);
		Transform title = DetailObj.GetChild(1);
		Transform get_card_obj = DetailObj.GetChild(2);
		Transform result_label = DetailObj.GetChild(3);
		Transform begin_label = DetailObj.GetChild(4);
		Transform end_label = DetailObj.GetChild(5);

		foreach (net.MasterEventReward reward in event_reward)
		{
			MonoBehaviour.print("EventId=" + event_data.id + " Reward=" + reward.item_id + " Point=" + reward.point);
		}

		UITexture banner_tex = banner.GetComponent<UITexture>();
		string banner_path = HomeEvent.GetEventTimeRangeBannerPath(event_data, HomeEvent.BannerTypeT.Detail);
		banner_tex.mainTexture = CommonResourceLoad.LoadTextureBanner(banner_path);

		UILabel title_label = title.GetComponent<UILabel>();
		title_label.text = WebMasterData.Instance.GetMessage(182);

		int event_reward_count = 0;
		// Shows one icon slot per reward, up to the number of slots; the number of shown slots
		// bounds the layout loop below.
		for (int i = 0; i < get_card_obj.childCount; i++)
		{
			Transform child = get_card_obj.GetChild(i);
			bool active = (i < event_reward.Count);
			child.gameObject.SetActive(active);

			if (active)
			{
				event_reward_count++;
			}
		}

		
		// The starting x puts the row's centre at zero. With width 110, three icons give (3/2)*110
		// = 110, negated to -110, so the icons sit at -110, 0 and 110. Four icons give 220 - 55 =
		// 165, so they sit at -165, -55, 55 and 165.
		int event_reward_pos = (event_reward_count / 2) * GetCardIconWidth;
		if (event_reward_count > 0)
		{
			if (event_reward_count % 2 == 0)
			{
				event_reward_pos -= (GetCardIconWidth / 2);
			}
		}
		

		event_reward_pos = -event_reward_pos;

		for (int i = 0; i < event_reward_count; i++)
		{
			Transform event_reward_obj = get_card_obj.GetChild(i);
			
			UITexture tex = event_reward_obj.GetComponent<UITexture>();
			Transform event_reward_label = event_reward_obj.GetChild(0);
			
			event_reward_label.gameObject.SetActive(false);
			
			// Types 1 and 2 show an item icon with its count, and type 3 shows a character icon.
			// Any other type leaves the slot's texture as it was, with the count label hidden.
			switch (event_reward[i].item_type)
			{
				case 1 :
				case 2 :
					tex.mainTexture = CommonResourceLoad.LoadTextureItemIcon(event_reward[i].item_id);
					event_reward_label.gameObject.SetActive(true);

					event_reward_label.GetComponent<UILabel>().text = string.Format("×{0}", event_reward[i].item_count);
					break;

				case 3 :
					tex.mainTexture = CharacterData.LoadCharaTexture(event_reward[i].item_id, CharacterData.CharaTexType.ICON);
					break;
			}

			
			Vector3 event_reward_obj_pos = new Vector3(event_reward_pos, 0.0f, 0.0f);
			event_reward_obj.localPosition = event_reward_obj_pos;
			
			event_reward_pos += GetCardIconWidth;
		}

		// While the event is open, only the result and end labels show. Otherwise only the begin
		// label shows, holding either the time left until opening or a fixed message.
		result_label.gameObject.SetActive(range_type == HomeEvent.TimeRangeT.Open);
		
		if(range_type == HomeEvent.TimeRangeT.Open)
		{
			begin_label.gameObject.SetActive(false);
		}
		else
		{
			begin_label.gameObject.SetActive(true);
			
			string event_start= string.Empty;
			// Relies on TimeRangeT ordering, where values up to Announce come before the
			// opening.
			if(range_type <= HomeEvent.TimeRangeT.Announce)
			{
				event_start= WebMasterData.Instance.GetMessage(183) + Main.GetLeftTime(event_data.open_at);
			}
			else
			{
				event_start = WebMasterData.Instance.GetMessage(184);
			}
			
			begin_label.GetComponent<UILabel>().text = event_start;
		}
		
		if(range_type == HomeEvent.TimeRangeT.Open)
		{
			end_label.gameObject.SetActive(true);
			string event_end = "あと" + Main.GetLeftTime( event_data.close_at );
			end_label.GetComponent<UILabel>().text = event_end;
		}
		else
		{
			end_label.gameObject.SetActive(false);
		}
	}


	public void MakeReward(int data_idx)
	{
		net.MasterEvent event_data= Main.Data.EpisodeList[ data_idx ].Event;
		System.Collections.Generic.List<net.MasterEventReward> event_reward = Main.Data.EpisodeList[ data_idx ].EventReward;

		//Coin
		Transform get_coin_obj = EventReward.GetChild(0);
		Transform coin_grow_parasus_obj = EventReward.GetChild(1);
		Transform coin_grow_bar_obj = EventReward.GetChild(2);
		Transform get_card_obj = EventReward.GetChild(4);

		MonoBehaviour.print("EventScoreInfo:EventId=" + UserPrefs.Instance.User.EventScoreInfo.eventId + " Score=" + UserPrefs.Instance.User.EventScoreInfo.score);

                
		UILabel get_coin_label = get_coin_obj.GetComponent<UILabel>();
		

		// reward_idx and user_score stay 0 unless the stored score belongs to this event.
		int reward_idx = 0;
		int user_score = 0;
		if (event_data.id == UserPrefs.Instance.User.EventScoreInfo.eventId)
		{
			if (event_reward.Count >= 1)
			{
				user_score = UserPrefs.Instance.User.EventScoreInfo.score;
				// Picks the first tier whose point is at least the score and clamps to the last
				// tier when the score is above every tier. With points 100, 300 and 600, a score
				// of 250 gives index 1 and a score of 700 gives index 2.
				for (; reward_idx < event_reward.Count; reward_idx++)
				{
					if (user_score <= event_reward[reward_idx].point)
					{
						break;
					}
				}
				reward_idx = Mathf.Clamp(reward_idx, 0, event_reward.Count - 1);
			}
			else
			{
				MonoBehaviour.print("EventId=" + event_data.id + ": No Reward!");
			}
		}
		
		
		get_coin_label.text = string.Empty;
		// The guard keeps an empty reward list from being indexed. Item names for types 1 and 2
		// appear only when logged in, while a card name for type 3 appears either way.
		if (event_reward.Count >= 1)
		switch (event_reward[reward_idx].item_type)
		{
		case 1:
		case 2:
			if (Logined.Instance.IsLogined)
			{
				get_coin_label.text = WebMasterData.Instance.GetItemName(event_reward[reward_idx].item_id) + "×" + event_reward[reward_idx].item_count;
			}
			break;
		case 3:
			get_coin_label.text =  WebMasterData.Instance.GetCardName(event_reward[reward_idx].item_id);
			break;
		}

		UITexture get_card_tex = get_card_obj.GetComponent<UITexture>();
		Transform count_label_obj = get_card_obj.GetChild(0);
		count_label_obj.gameObject.SetActive(false);

		if (event_reward.Count >= 1)
		{
			switch (event_reward[reward_idx].item_type)
			{
				case 1 :
				case 2 :
					if (Logined.Instance.IsLogined)
					{
						string item_path = WebMasterData.Instance.GetItemPath(event_reward[reward_idx].item_id);
						if (!string.IsNullOrEmpty(item_path))
						{
							get_card_tex.mainTexture = CommonResourceLoad.LoadTextureItemIcon(item_path);
						}
						
					}
					break;
				
				case 3 :
					get_card_tex.mainTexture = CharacterData.LoadCharaTexture(event_reward[reward_idx].item_id, CharacterData.CharaTexType.ICON);
					break;
			}
		}
		
		// Progress runs from the previous tier's point (0 for the first tier) to the chosen tier's
		// point. With points 100, 300 and 600 and a score of 250, the range is 200 and the score
		// is 150 past the floor, giving a rate of 0.75. A score of 700 gives 400/300, which is
		// clamped to 1.
		float cur_point_rate = 0.0f;
		if (event_reward.Count >= 1)
		{
			int point_rate_prev = 0;
			if (reward_idx >= 1)
			{
				 point_rate_prev = event_reward[reward_idx - 1].point;
			}
			int point_rate_next = event_reward[reward_idx].point;

			int range = point_rate_next - point_rate_prev;
			user_score -= point_rate_prev;
			cur_point_rate = Mathf.Clamp((float)user_score / (float)range, 0.0f, 1.0f);
		}
		// Adding 0.5 before truncating rounds to the nearest percent, so a rate of 0.756 shows as
		// 76%.
		int per = (int)((cur_point_rate * 100) + 0.5f);
		coin_grow_parasus_obj.GetComponent<UILabel>().text = per.ToString() + "%";

		UISprite sprite = coin_grow_bar_obj.GetComponent<UISprite>();
		// Capturing the width only once makes later calls scale from the full width rather than
		// from an already shortened one.
		if (BarWidth == 0)
		{
			BarWidth = sprite.width;
		}
		sprite.width = (int)(BarWidth * cur_point_rate);
	}

	public void SetEnable(bool enable)
	{
		UiRoot.SetActive(enable);
	}
}
