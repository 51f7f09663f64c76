/*
 * Builds the reward boxes for a puzzle and shows the friend telop that hands them out. Init fills
 * m_item_list from the server start response: one box per friend reward, then the dorama and
 * perfect rewards. Offline, it fills the list with five random boxes instead. PlayFriendTelop
 * picks that friend's box and plays the In animation. TakePresentBox hands the box over once In
 * has finished and then plays Out, and LateUpdate hides the root after Out ends. TakeSkillPresent
 * returns the box after the friend boxes once, then plain coin boxes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// PazzleTelop.
/// </summary>
[Serializable]
public class PazzleTelopBox
{
	public int					ItemNum;
	public string				ItemId = string.Empty;
	public PazzleItem.ItemType	ItemType = PazzleItem.ItemType.VALUE;

	/// <summary>
	/// Initializes a new instance of the <see cref="PazzleTelopBox"/> class.
	/// </summary>
	public PazzleTelopBox(net.RewardInfo reward, int item_num)
	{
		// For itemType 2, the item kind comes from the number after the first '_'; e.g. "x_3"
		// gives index 2. A non-numeric part sets 5, a single-part id keeps 0, and anything outside
		// 0 to 4 becomes COIN.
		if(reward.itemType == 2)
		{	// 消費
			var spl = reward.itemId.Split('_');
			int idx = 0;
			if(spl.Length>1)
			{
				if( int.TryParse(spl[1],out idx) )
				{
					idx -= 1;
				}
				else
				{
					// 文字列の場合もある
					idx = 5;
				}
			}
			if(0<=idx && idx<5){
				ItemType = (PazzleItem.ItemType)idx;
			}else{
				ItemType = PazzleItem.ItemType.COIN;
			}
		}else{
			// 記憶(仮で+5)
			// レア度1から始まるので-1する。サーバやマスタは1始まりの想定だった。
			ItemType = (PazzleItem.ItemType)ss_u.Clampi( reward.rarity - 1 + 5, 5,8 );
		}
		ItemId = reward.itemId;
		ItemNum = item_num;
	}
	public PazzleTelopBox(PazzleItem.ItemType item_type = PazzleItem.ItemType.TENSION_UP, int item_num = 0)
	{
		ItemType = item_type;
		// Reverses the offset, e.g. kind 6 gives "item_1".
		ItemId = "item_"+((int)item_type-5);	// 記憶(仮で+5)
		ItemNum = item_num;
	}
}
public class PazzleTelop : MonoBehaviour
{
	public GameObject RootFriend;
	public UITexture TexFriend;
	public UISprite SpritePresent;
	public UILabel LabelFriendMsg;

	private Animator m_anim_friend			= null;
	private System.Action<int> m_present_callback = null;
	private string m_friend_msg_base		= null;
	private int m_friend_num				= 0;
	private int m_skill_present				= 0;
	private bool m_present_exist			= false;
	private PazzleTelopBox m_box			= null;
	/// <summary>
	/// Indices below this count are the friend boxes, and the box at this index is the skill
	/// present.
	/// </summary>
	private int m_item_friend_count			= 0;
	private List<PazzleTelopBox> m_item_list = new List<PazzleTelopBox>();

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		m_anim_friend = RootFriend.GetComponent<Animator>();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		Init();
		// Captured at Start, before SetupFriend overwrites the label, so "%name%" is still present
		// for every Replace.
		m_friend_msg_base = LabelFriendMsg.text;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// Raises the fixed update event.
	/// </summary>
	private void FixedUpdate()
	{
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	private void LateUpdate()
	{
		// テレップが見えないのに出ていなかったらOFFする
		if( RootFriend.activeSelf
		&&  !m_present_exist )
		{
			// Runs once Out has finished, because OutFriendTelop clears m_present_exist.
			if(m_anim_friend.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				RootFriend.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		net.ResponseStoryPuzzleStart param = PazzleEntrance.ServerParam;

		// ネットワーク
		if(param != null)
		{
			// プレゼントが参照できるサポート数はサーバ依存
			for(int i=0; param.friendRewards != null && i<param.friendRewards.Count; i++)
			{
				var rd = param.friendRewards[i];
				PazzleTelopBox box =new PazzleTelopBox(rd, i);
				m_item_list.Add( box );
			}
			// The dorama reward sits right after the friend rewards, at index m_item_friend_count,
			// which is where TakeSkillPresent reads.
			m_item_friend_count	= (param.friendRewards != null) ? param.friendRewards.Count : 0;
			PazzleTelopBox box0 =new PazzleTelopBox(param.doramaReward, m_item_friend_count);
			m_item_list.Add( box0 );
			PazzleTelopBox box1 =new PazzleTelopBox(param.perfectReward, m_item_friend_count+1);
			m_item_list.Add( box1 );
		}
		else
		{
			// 余りが参照用
			for(int i=0; i<5; i++)
			{
				PazzleItem.ItemType type = (PazzleItem.ItemType)ss_u.Rand( 0, 8 );
				PazzleTelopBox box =new PazzleTelopBox(type, i);
				m_item_list.Add( box );
			}
			// Offline, the first three boxes serve friends and index 3 is the skill present.
			m_item_friend_count	= 3;
		}
	}

	/// <summary>
	/// Release this instance.
	/// </summary>
	public void Release()
	{
		// 最初に差し替わっていなければ
		if( TexFriend.mainTexture != null )
		{
			// これはそんなに大きくないので破棄しても良いだろう
			TexFriend.mainTexture = null;
		}
	}

	/// <summary>
	/// Sets the present callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetPresentCallback(System.Action<int> callback)
	{
		m_present_callback = callback;
	}

	/// <summary>
	/// Plaies the friend telop.
	/// </summary>
	public void PlayFriendTelop(int friend)
	{
		bool is_setup = SetupFriend( friend );
		if(is_setup)
		{
			RootFriend.SetActive(true);
			SpritePresent.enabled = true;
			m_present_exist = true;
			m_friend_num = friend;
			m_anim_friend.Play( "In", 0, 0.0f );
			ss_u.PRINT( "Play friend telop "+friend );
		}
	}

	/// <summary>
	/// Setups the friend.
	/// </summary>
	private bool SetupFriend(int friend)
	{
		net.ResponseStoryPuzzleStart param = PazzleEntrance.ServerParam;
		int count = m_item_list.Count;
		if(param != null)
		{
			if(friend < param.supporters.Count)
			{
				var data = param.supporters[friend];
				LabelFriendMsg.text = m_friend_msg_base.Replace("%name%",data.name);
				TexFriend.mainTexture = CharacterData.LoadCharaTexture( data.leaderCardId, CharacterData.CharaTexType.ICON );
				SpritePresent.enabled = true;
			}
			// Offers only friends that have both a supporter entry and a box.
			count = Mathf.Min(param.supporters.Count, count);
		}
		else
		{
			LabelFriendMsg.text = m_friend_msg_base.Replace("%name%","トモダチ_"+friend);
			TexFriend.mainTexture = CommonResourceLoad.LoadTextureIcon("icn_01_0123_0001", null);
			count = Mathf.Min(3, count);
		}
		
		if(friend < count)
		{
			m_box = m_item_list[friend];
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Out the friend telop.
	/// </summary>
	public void OutFriendTelop()
	{
		if(RootFriend.activeSelf)
		{
			m_anim_friend.Play( "Out", 0, 0.0f );
			m_present_exist = false;
		}
	}
	
	/// <summary>
	/// Takes the present box.
	/// </summary>
	/// <returns>The present box.</returns>
	public PazzleTelopBox TakePresentBox()
	{
		if(m_present_exist)
		{
			// Returns nothing while an animation is still running, so the present cannot be taken
			// during In.
			if(m_anim_friend.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				// In/Out中は無し
				return null;
			}
			if(m_present_callback != null)
			{
				// The callback receives the item kind as an int.
				m_present_callback((int)m_box.ItemType);
			}
			SpritePresent.enabled = false;
			OutFriendTelop();
			return m_box;
		}
		return null;
	}

	/// <summary>
	/// Takes the skill present.
	/// </summary>
	/// <returns>The skill present.</returns>
	public PazzleTelopBox TakeSkillPresent()
	{
		// The first call returns the box at m_item_friend_count; later calls return a new COIN box
		// with ItemNum 0.
		if(m_skill_present == 0){
			m_skill_present ++;
			return m_item_list[m_item_friend_count];
		}
		else{
			return new PazzleTelopBox(PazzleItem.ItemType.COIN);
		}
	}

	/// <summary>
	/// Pushs the present box.
	/// </summary>
	public void PushPresentBox()
	{
	}
}
