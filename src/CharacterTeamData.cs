/*
 * Holds one team of up to three cards with running totals of Power and Luck and a merged friends
 * list, and picks its automatic name from master team-name data. Cards enter through
 * EntryTeamChara or ChangeTeamChara, which add or subtract each card's stats through AddTeamParam.
 * UpdateTeamParam rebuilds the totals from the whole deck. CharacterFriendsCompare keeps the
 * merged friends list ordered by PieceId after each merge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//================================================================
/// <summary>
/// キャラクターチーム情報
/// </summary>
//================================================================
[System.Serializable]
public class CharacterTeamData
{
	public const int MEMBER_COUNT = 3;				// チームメンバー数
	public const int TEAM_COUNT = 5;				// チーム数
	public const int FRIENDS_LEVEL_MAX = 99;		// フレンズレベル上限

	public string					TeamName = string.Empty;	// チーム名称
	/// <summary>
	/// Slots in order. Slot 0 is the leader, whose Making and card decide the skill and the
	/// automatic name; a card with Id 0 or less is not counted as a member.
	/// </summary>
	public List<CharacterCardData>	Deck = new List<CharacterCardData>();
														// チーム編成
	public int						Power;			// パワー
	public int						Luck;			// こころ
	public string					Making = string.Empty;		// メイキングスキル
	/// <summary>
	/// Friends summed over the deck, one entry per PieceId, with the level capped at
	/// FRIENDS_LEVEL_MAX.
	/// </summary>
	public List<CharacterFriendData>Friends = new List<CharacterFriendData>();
														// フレンズ
	public int						TeamNum;		// チーム番号

	//============================================================
	// 新カード編成
	//============================================================
	public bool EntryTeamChara(CharacterCardData chara)
	{
		// A card is appended only while the deck has fewer than MEMBER_COUNT slots; a full deck
		// returns false without touching the totals.
		if (Deck.Count < MEMBER_COUNT)
		{
			AddTeamParam(chara, false);
			Deck.Add(chara);
			return true;
		}
		return false;
	}

	//============================================================
	// メンバー数取得
	//============================================================
	public int GetMemberCount()
	{
		int count = 0;
		for (int i = 0; i < Deck.Count; i++)
		{
			// Slots holding a card with Id 0 or less are skipped, so three slots with one empty
			// give 2.
			if (Deck[i].Id > 0)
			{
				count++;
			}
		}
		return count;
	}

	//============================================================
	// チームメンバーのパラメータ再計算
	//============================================================
	public void UpdateTeamParam()
	{
		// Totals and friends are cleared, then each deck card's entry flag is set and the card is
		// passed to AddTeamParam; the leader's skill is read again at the end.
		Power = 0;
		Luck = 0;
		Friends.Clear();
		for (int i = 0; i < Deck.Count; i++)
		{
			CharacterCardData chara = Deck[i];
			chara.SetDeckFlag(TeamNum, true);
			AddTeamParam(chara);
		}
		UpdateMakingSkill();
	}
	
	//============================================================
	// チームのパラメータ加算もしくは減算
	//============================================================
	private void AddTeamParam(CharacterCardData chara, bool remove = false)
	{
		// Adding goes on only when IsEntryTeam is false for this team, and removing only when it
		// is true.
		if (chara.IsEntryTeam(TeamNum) != remove) return;

		// op is +1 or -1, so one path both adds and subtracts Power and Luck.
		int op = remove ? -1 : 1;
		Power += (chara.Power * op);
		Luck  += (chara.Luck * op);

		if (chara.Friends != null)
		{
			if (remove)
			{
				for (int j = 0; j < chara.Friends.Length; j++)
				{
					CharacterFriendData friends = chara.Friends[j];
					CharacterFriendData t_friends = Friends.Find(dt => { return dt.PieceId == friends.PieceId; });
					if (t_friends != null)
					{
						// Removal lowers the matching entry and drops it at 0: level 30 minus 40
						// gives 0, and the entry is removed.
						t_friends.Level = Mathf.Max(t_friends.Level - friends.Level, 0);
						if (t_friends.Level == 0)
						{
							Friends.Remove(t_friends);
						}
					}
				}
			}
			else
			{
				for (int j = 0; j < chara.Friends.Length; j++)
				{
					// フレンズレベル加算
					CharacterFriendData friends = chara.Friends[j];
					CharacterFriendData t_friends = Friends.Find(dt => { return dt.PieceId == friends.PieceId; });
					if (t_friends != null)
					{
						// Adding merges by PieceId with a cap of 99, so 60 plus 50 gives 99. An
						// unmatched friend with level 0 or less is not added.
						t_friends.Level = Mathf.Min(t_friends.Level + friends.Level, FRIENDS_LEVEL_MAX);
						if (t_friends.Level == 0)
						{
							Friends.Remove(t_friends);
						}
					}
					// フレンズリスト追加
					else if (friends.Level > 0)
					{
						t_friends = new CharacterFriendData(friends.PieceId, friends.Level);
						Friends.Add(t_friends);
					}
				}
			}
			// Sorted again after each merge, ascending by PieceId with the default comparer.
			Friends.Sort(new CharacterFriendsCompare());
		}
		chara.SetDeckFlag(TeamNum, remove);
		return;
	}
	
	//============================================================
	// キャラの入れ替え(位置を指定して入れ替える場合は第3引数に配列上の位置を入れる)
	//============================================================
	public bool ChangeTeamChara(CharacterCardData chara, int num, int sw_num = -1)
	{
		if (num < Deck.Count)
		{
			// With sw_num, the card at num moves to sw_num and chara takes num; this path only
			// rearranges slots and does not call AddTeamParam.
			if (sw_num >= 0)
			{
				Deck[sw_num] = Deck[num];
				Deck[num] = chara;
			}
			else
			{
				// Otherwise the old card's stats are subtracted before the new card's stats are
				// added.
				AddTeamParam(Deck[num], true);
				AddTeamParam(chara);
				Deck[num] = chara;
			}

			// A name that is empty or the single-space placeholder is replaced by an automatic
			// name once a card with Id > 0 is placed.
			if (chara.Id > 0 && (string.IsNullOrEmpty(TeamName) || TeamName == " "))
			{
				SetTeamNameAuto();
			}
			return true;
		}
		return false;
	}

	//============================================================
	// メイキングスキルをリーダースキルを参照して決める
	//============================================================
	public void UpdateMakingSkill()
	{
		if (Deck.Count > 0)
		{
			Making = Deck[0].Making;
		}
		else
		{
			Making = string.Empty;
		}
	}

	//============================================================
	// チーム名自動決定
	//============================================================
	public void SetTeamNameAuto()
	{
		if (Deck.Count > 0 && Deck[0].Id > 0)
		{
			TeamName = GetMasterTeamName(Deck);
		}
		else
		{
			// A single space is stored instead of an empty string; ChangeTeamChara treats both as
			// unnamed.
			TeamName = " ";			// 入力ゼロに見える無の文字
		}
	}

	//============================================================
	// web用チーム情報取得
	//============================================================
	public net.TeamInfo GetWebTeamInfo()
	{
		List<long> ids = new List<long>();
		for (int i = 0; i < Deck.Count; i++)
		{
			ids.Add(Deck[i].Id);
		}

		// Team numbers are sent 1-based, so TeamNum 0 goes out as 1; empty slots send their Id as
		// it is.
		net.TeamInfo info = new net.TeamInfo(TeamNum + 1, TeamName, ids);
		return info;
	}
	
	//============================================================
	// 自動表示チーム名決定
	//============================================================
	public static string GetMasterTeamName(List<CharacterCardData> deck)
	{
		// Without received master data, or when no tier matches and no id_type 0 row exists, the
		// fixed default name is returned.
		if (WebMasterData.Instance.IsRecv)
		{
			List<net.MasterTeamName> team_names = WebMasterData.Instance.Master.masterTeamName;
			net.MasterTeamName info = null;
			
			// 2種類以上同じメンバー
			info = CheckTeamMember(deck, 1, 3, false);
			if (info != null) return info.name;
			
			// キャラ違いで2人メンバーが同じ
			info = CheckTeamMember(deck, 2, 3, true);
			if (info != null) return info.name;
			
			// キャラ違いで1人メンバーが同じ
			info = CheckTeamMember(deck, 3, 2, true);
			if (info != null) return info.name;
			
			// 何も当てはまらない場合
			info = team_names.Find(dt => { return dt.id_type == 0; });
			if (info != null) return info.name;
		}
		return "そらみスマイル";
	}

	//============================================================
	// カード違いチームメンバーチェック
	//============================================================
	private static net.MasterTeamName CheckTeamMember(List<CharacterCardData> deck, int id_type, int same, bool chara_id)
	{
		List<net.MasterTeamName> team_names = WebMasterData.Instance.Master.masterTeamName;

		for (int i = 0; i < team_names.Count; i++)
		{
			net.MasterTeamName team = team_names[i];
			if (team.id_type == id_type)
			{
				int same_count = 0;
				foreach (CharacterCardData chara in deck)
				{
					// Each deck card is compared with all three member ids, so repeated cards
					// count again: a deck with character ids A, A and B, against members A and B,
					// scores 3. Empty member ids never match.
					string card_id = chara_id ? chara.GetCharaId() : chara.CardId;

					if (!string.IsNullOrEmpty(team.member1_id) && card_id == team.member1_id) same_count++;
					if (!string.IsNullOrEmpty(team.member2_id) && card_id == team.member2_id) same_count++;
					if (!string.IsNullOrEmpty(team.member3_id) && card_id == team.member3_id) same_count++;
				}
				
				// 一致数に達した場合
				if (same_count >= same)
				{
					return team;
				}
			}
		}
		return null;
	}
}

//================================================================
/// <summary>
/// フレンズリスト順位付けクラス
/// </summary>
//================================================================
public class CharacterFriendsCompare : System.Collections.Generic.IComparer<CharacterFriendData>
{
	protected bool		m_upper;			// 降順or昇順

	//------------------------------------------------------------
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="upper">true=降順, false=昇順</param>
	//------------------------------------------------------------
	public CharacterFriendsCompare(bool upper = true)
	{
		m_upper = upper;
	}

	//------------------------------------------------------------
	/// <summary>
	/// 値比較関数
	/// </summary>
	/// <param name="v1">value1</param>
	/// <param name="v2">value2</param>
	//------------------------------------------------------------
	public int CompareValue<T>(T v1, T v2) where T : System.IComparable
	{
		// With m_upper true, the larger value returns 1, which List.Sort treats as ascending
		// order; false reverses the order.
		if (v1.CompareTo(v2) > 0) return m_upper ? 1 : -1;
		if (v1.CompareTo(v2) < 0) return m_upper ? -1 : 1;
		return 0;
	}

	//------------------------------------------------------------
	/// <summary>
	/// 関数オブジェクト
	/// </summary>
	//------------------------------------------------------------
    public int Compare(CharacterFriendData d1, CharacterFriendData d2)
    {
		return CompareValue(d1.PieceId, d2.PieceId);
    }
}
