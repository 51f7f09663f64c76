/*
 * Holds one character card's stats and asset paths, and computes how the card grows: experience
 * per level, level-ups from added experience, power between its minimum and maximum, lesson
 * experience, luck, prices and evolution into the next card. Level requirements come from the
 * master card-level table when logged in, and otherwise from a formula on ExpBase. The lesson
 * bonuses and lesson unit price are static, so every card shares them until UpdateMasterConfig
 * overwrites them. AddExp drives the chain: GetLevelUp walks GetNeedExp one level at a time, the
 * count is clamped to LevelMax, and GetLevelParam supplies the new power. Card IDs are split on
 * underscores, with rarity at index 1 and character number at index 2.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Runtime.InteropServices;


//==============================================================================
/**
 * キャラカード情報
 */
[System.Serializable]
public class CharacterCardData
{
	public long Id;				///< ID
	public int CharaId;			///< キャラクターのID
	public int Rare;			///< レア度
	public int RarePlus;		///< プラスの数
	/// <summary>
	/// Packs rarity and plus count into one number, which SetRarity splits.
	/// </summary>
	public int RareBase;		///< レア度＋プラス
	public int Level;			///< レベル
	public int LevelMax;		///< レベル最大
	public int Power;			///< 戦闘力
	public int PowerMax;		///< 戦闘力最大
	public int PowerMin;		///< 戦闘力最小
	public int Luck;			///< 運気
	public int LuckMax;			///< 運気最大
	public int Charm;			///< 魅力
	public int Price;			///< 売値
	public int PriceEvol;		///< 合成の価格
	public string Name = string.Empty;			///< カード名
	public string CardId = string.Empty;		///< カードID
	public string Skill = string.Empty;			///< スキル
	public string Making = string.Empty;		///< メイク
	public string Profile = string.Empty;		///< プロフィール
	public string Costume = string.Empty;		///< コスチューム
	public string PathTexIcon = string.Empty;	///< アイコンテクスチャ
	public string PathTexWhole = string.Empty;	///< 全身テクスチャ
	public string PathTexCard = string.Empty;	///< カードテクスチャ
	public string PathTexIconSp = string.Empty;
	public string PathTexWholeSp = string.Empty;
	public string PathTexCardSp = string.Empty;
	public int Exp;				///< 経験値
	public int ExpBase;			///< 基準経験値
	public int ExpLesson;		///< レッスン経験値
	public bool SynthesisOnly;	///< 合成のみ
	public bool Favorite;		///< お気に入り
	public bool NewFlag;		///< NEWフラグ
	public CharacterFriendData[] Friends;	///< 支援情報
	public string[] EvolCards;	///< 合成素材カードID
	public static int RARE_PLUS_MAX = 2;		///< プラスの数の最大
	private static float ExpBonusSame = 1.5f;	///< 同属性時の経験値ボーナス値
	private static float ExpBonusCharm = 1.5f;	///< 魅力値マッチ時の経験値ボーナス値
	private static int PriceLesson = 100;		///< レッスン時単価
	public int ListNum;			///< リスト番号（ソートした番号）

	/// <summary>
	/// Runtime-only selection and team state, kept out of serialization.
	/// </summary>
	[System.NonSerialized]	public int SelectNum;	///< 選択番号
	/// <summary>
	/// One bit per team index, tested by IsEntryTeam and changed by SetDeckFlag.
	/// </summary>
	[System.NonSerialized]	public int DeckFlag;	///< 編成中フラグ

	/// 編成中か？
	public bool IsEntryTeam(int team)
	{
		// Shift binds tighter than &, so this tests bit `team` alone; for example, team 2 checks
		// mask 4.
		return (1 << team & DeckFlag) > 0;
	}
	/// 編成中のフラグを設定
	public void SetDeckFlag(int team, bool remove = false)
	{
		int flag = 1 << team;
		if (remove) {
			// XOR flips the team bit, so a removal clears it only when the card is currently in
			// that team.
			DeckFlag ^= flag;
		} else {
			DeckFlag |= flag;
		}
	}
	/// アイコンテクスチャ読み込み
	public Texture LoadTexIcon()
	{
		// The Sp path wins over the regular one, and null comes back when both are empty; the
		// whole-body and card loaders below use the same order.
		if (!string.IsNullOrEmpty(PathTexIconSp)) {
			return CommonResourceLoad.LoadTextureIcon(PathTexIconSp, null);
		}
		if (!string.IsNullOrEmpty(PathTexIcon)) {
			return CommonResourceLoad.LoadTextureIcon(PathTexIcon, null);
		}
		return null;
	}

	/// 全身テクスチャ読み込み
	public Texture LoadTexWhole()
	{
		if (!string.IsNullOrEmpty(PathTexWholeSp)) {
			return CommonResourceLoad.LoadTextureWhole(PathTexWholeSp, null);
		}
		if (!string.IsNullOrEmpty(PathTexWhole)) {
			return CommonResourceLoad.LoadTextureWhole(PathTexWhole, null);
		}
		return null;
	}

	/// カードテクスチャ読み込み
	public Texture LoadTexCard()
	{
		if (!string.IsNullOrEmpty(PathTexCardSp)) {
			return CommonResourceLoad.LoadTextureCard(PathTexCardSp, null);
		}
		if (!string.IsNullOrEmpty(PathTexCard)) {
			return CommonResourceLoad.LoadTextureCard(PathTexCard, null);
		}
		return null;
	}

	/// カードIDからキャラIDを抜き出す
	public void SetCardId(string card_id)
	{
		CardId = card_id;
		// Keeps CharaId in step with CardId; a non-numeric third part makes int.Parse throw.
		CharaId = GetCharaId(card_id);
	}

	/// キャラIDを計算
	public string GetCharaId()
	{
		// Zero-pads to four digits: CharaId 12 gives "chr_0012", which GetCharaNumber parses back
		// to 12.
		return "chr_" + CharaId.ToString("0000");
	}

	/// カードIDからキャラIDを計算
	public static int GetCharaId(string card_id)
	{
		// For example, "x_3_0012" yields 12; an ID with fewer than three parts yields 0.
		string[] arr = card_id.Split('_');
		if (arr.Length > 2) {
			return int.Parse(arr[2]);
		}
		return 0;
	}

	/// キャラIDからキャラ番号を取得
	public static int GetCharaNumber(string chara_id)
	{
		string[] arr = chara_id.Split('_');
		if (arr.Length > 1) {
			return int.Parse(arr[1]);
		}
		return 0;
	}

	/// レアリティ計算
	public static int GetRare(string card_id)
	{
		// Same ID as above, "x_3_0012", yields 3; fewer than two parts yields 0.
		string[] arr = card_id.Split('_');
		if (arr.Length > 1) {
			return int.Parse(arr[1]);
		}
		return 0;
	}

	/// カードIDからレアリティとキャラIDを計算
	public static int GetCardId(string card_id)
	{
		int rare = GetRare(card_id);
		// Rarity 3 and character 12 combine to 30012.
		return rare * 10000 + GetCharaId(card_id);
	}
	/// レアリティ初期化
	public void SetRarity(int rarity)
	{
		RareBase = rarity;
		// Each rarity spans RARE_PLUS_MAX + 1 ranks. With the default of 2, RareBase 5 gives Rare
		// 4/3+1 = 2 and RarePlus 4%3 = 1, while RareBase 1 gives Rare 1 and RarePlus 0.
		Rare = (RareBase - 1) / (RARE_PLUS_MAX + 1) + 1;
		RarePlus = (RareBase - 1) % (RARE_PLUS_MAX + 1);
	}
	/// レベルアップに必要な経験値
	public int GetNeedExp()
	{
		if (Level < LevelMax) {
			// The requirement is for the next level alone, and Exp is progress within the current
			// level. With the fallback formula, ExpBase 100, Level 2 and Exp 40, this returns 150
			// - 40 = 110. If Exp already exceeds the requirement, it is reset to 0.
			int exp = GetNeedExp(Level + 1,Rare,ExpBase);
			if (exp < Exp) {
				ss_DebugLog.W("Exp > ExpNext : Exp=" + Exp + " ExpNext=" + exp, true);
				Exp = 0;
			}
			return exp - Exp;
		}
		return 0;
	}

	/// レベルアップするか
	public int GetLevelUp(int add_exp, ref int rest_exp)
	{
		int level = GetLevelUp(Level, Rare, Exp, ExpBase, add_exp, ref rest_exp);
		// The static walk ignores LevelMax, so the gained levels are clamped to the remaining
		// headroom.
		return ss_u.Clampi(level, 0, LevelMax - Level);
	}

	/// 経験値を足す
	public void AddExp(int exp)
	{
		int rest_exp = 0;
		// rest_exp is the leftover within the reached level and becomes the new Exp; without a
		// level-up, the gain simply accumulates.
		int level = ss_u.Clampi(GetLevelUp(exp, ref rest_exp), 0, LevelMax - Level);
		if (level > 0) {
			int pow = 0;
			int luck = 0;
			int price = 0;
			GetLevelParam(level, ref pow, ref luck, ref price);
			// Only power is recomputed, because GetLevelParam hands back the current luck and
			// price.
			Level += level; Power = pow; Luck = luck; Price = price;
			Exp = rest_exp;
		} else {
			Exp += exp;
		}
	}

	/// 経験値定数をマスターから取得
	public static void UpdateMasterConfig()
	{
		WebMasterData md = WebMasterData.Instance;
		// Does nothing until the master data has arrived. Each key applies on its own, so a
		// missing entry keeps the earlier or default value; bonus values are percentages, so "150"
		// becomes 1.5.
		if (md.IsRecv) {
			// lesson_same_bonus
			var mc = md.Master.masterGameConfig.Find(dt=>{ return dt.name == "lesson_same_bonus"; });
			if (mc != null) {
				ExpBonusSame = float.Parse(mc.value) / 100f;
			}
			// lesson_charm_bonus
			mc = md.Master.masterGameConfig.Find(dt=>{ return dt.name == "lesson_charm_bonus"; });
			if (mc != null) {
				ExpBonusCharm = float.Parse(mc.value) / 100f;
			}
			// lesson_cost_rate
			mc = md.Master.masterGameConfig.Find(dt=>{ return dt.name == "lesson_cost_rate"; });
			if (mc != null) {
				PriceLesson = int.Parse(mc.value);
			}
			ss_DebugLog.I(string.Concat("Lesson SB=",ExpBonusSame," CB=",ExpBonusCharm," PR=",PriceLesson), true);
		}
	}

	/// レッスン経験値
	public int GetLessonExp(int chara_id, int charm)
	{
		// Bonuses apply in turn, truncating after each. Level 3 with ExpLesson 10 gives 30, a
		// matching character raises it to 45, and a matching charm then gives 67.
		int exp = Level * ExpLesson;
		if (chara_id == CharaId) {
			// 同属性
			exp = (int)(exp * ExpBonusSame);
		}
		if (charm == Charm) {
			exp = (int)(exp * ExpBonusCharm);
		}
		return exp;
	}

	/// レッスン時の価格
	public int GetLessonPrice()
	{
		return Level * PriceLesson;
	}

	/// 進化時の価格
	public int GetEvolutionPrice()
	{
		// EvolCards must be non-null.
		return PriceEvol * EvolCards.Length;
	}

	/// レベルアップ時に上がるパラメーターのセット
	public void GetLevelParam(int add_lv, ref int pow, ref int luck, ref int price)
	{
		int lv = Level + add_lv;
		pow = GetPower(lv);
		luck = Luck;
		price = Price;
	}

	/// 戦闘力を計算
	public int GetPower()
	{
		return GetPower(Level);
	}

	/// 戦闘力を計算
	public int GetPower(int lv)
	{
		return GetPower(lv, LevelMax, PowerMin, PowerMax);
	}

	/// 戦闘力を計算
	public static int GetPower(int lv, int lv_max, int min, int max)
	{
		if (lv >= lv_max) {
			return max;
		}
		// Linear from min at level 1 up to max at lv_max. With min 100, max 1000 and lv_max 10,
		// per is 100 and level 5 gives 500.
		float per = (float)(max - min) / (float)(lv_max - 1);
		float pow = min + per * (lv - 1);
		return (int)pow;
	}

	/// レッスンで運気が上がる
	public void AddLuckLesson(CharacterCardData[] array)
	{
		Luck = Mathf.Min(Luck + GetAddLuckLesson(CharaId, array), LuckMax);
	}

	/// 上がる運気の値を取得
	public int GetAddLuckLesson(CharacterCardData[] array)
	{
		// Caps the gain at LuckMax - Luck, so this previews exactly what AddLuckLesson adds.
		return Mathf.Min(GetAddLuckLesson(CharaId, array), LuckMax - Luck);
	}

	/// 上がる運気の値を取得
	public static int GetAddLuckLesson(int chara_id, CharacterCardData[] array)
	{
		int luck = 0;
		// array and its entries must be non-null; this card counts too if it is in the array.
		for (int i = 0; i < array.Length; ++i) {
			CharacterCardData cd = array[i];
			if (cd.CharaId == chara_id) {
				luck += cd.Luck;
			}
		}
		return luck;
	}

	/// 支援キャラの情報を更新
	public void UpdateFriendData()
	{
		if (Friends != null) {
			for (int i = 0; i < Friends.Length; ++i) {
				// Friends may be null, and each friend receives this card's level and level cap.
				Friends[i].UpdateLevel(Level, LevelMax);
			}
		}
	}
	/// 支援キャラの能力情報
	public static int GetFriendLevel(int lv, int lv_max, int min, int max)
	{
		if (lv >= lv_max) {
			return max;
		}
		// Same interpolation as GetPower.
		float per = (float)(max - min) / (float)(lv_max - 1);
		float pow = min + per * (lv - 1);
		return (int)pow;
	}
    //========================================================================
    // ユーティリティ
    //========================================================================
	/// 成功度からレッスン経験値を取得（1.0,1.5,2.0）
	public static int GetLessonExpSuccess(int exp, int success)
	{
		float[] bonus = { 1.0f, 1.5f, 2.0f };
        // Success 1 gives ×1.0, 2 gives ×1.5, and 3 or more gives ×2.0, while values below 1 clamp
        // to ×1.0. For example, exp 45 at success 2 gives 67.
        int i = ss_u.Clampi(success - 1, 0, bonus.Length - 1);
		return (int)(exp * bonus[i]);
	}

	/// 次のレベルアップに必要な経験値
	public static int GetNeedExp(int lv, int rare, int base_exp)
	{
		// Matches growth_type against rare and the exact level; when logged out or when no row
		// matches, the formula below is used.
		if (Logined.Instance.IsLogined) {
			List<net.MasterCardLevel> ld = WebMasterData.Instance.Master.masterCardLevel;
			net.MasterCardLevel mcl = ld.Find(dt=>{ return (dt.growth_type == rare && dt.level == lv); });
			if (mcl != null) {
				return mcl.exp;
			} else {
				ss_DebugLog.W("No data : masterCardLevel LV=" + lv + " Rare=" + rare, true);
			}
		}
		// Grows by half of base_exp per level: base 100 gives 100 at level 2, 150 at level 3 and
		// 200 at level 4.
		return (lv - 2) * base_exp / 2 + base_exp;
	}
	/// 指定レベルまでに必要な総経験値
	public static int GetNeedExpTotal(int lv, int rare, int base_exp)
	{
		int exp = 0;
		// Starts at level 2 because level 1 needs nothing; with the fallback and base 100, level 4
		// totals 100 + 150 + 200 = 450.
		for (int i = 2; i <= lv; ++i) {
			exp += GetNeedExp(i, rare, base_exp);
		}
		return exp;
	}

	/// レベルアップするか
	public static int GetLevelUp(int lv, int rare, int exp, int base_exp, int add_exp, ref int rest_exp)
	{
		int level = lv;
		int cur_exp = add_exp + exp;
		// Trace with the fallback, base 100, lv 1, exp 30 and add_exp 200: 230 - 100 reaches level
		// 2 with 130 left, then 130 - 150 goes negative and the loop ends with 1 level and
		// rest_exp 130. rest_exp is written only when the total is positive, so callers preset it.
		while (cur_exp > 0) {
			rest_exp = cur_exp;
			cur_exp -= GetNeedExp(level + 1, rare, base_exp);
			if (cur_exp >= 0) {
				++level;
				rest_exp = cur_exp;
			}
		}
		return level - lv;
	}
    /// 自分自身を進化させる
    public void Evolution()
    {
        Evolution(this);
    }
    /// カードを進化させる
    public void Evolution(CharacterCardData chara)
    {
        // 進化元をマスタデータから検索
        net.ResponseMasterGetList md = WebMasterData.Instance.Master;
        net.MasterCard mc = null;
        if (md != null && md.masterCard != null) {
            // When the source card is in the master, this card becomes its evolution target. It
            // keeps the source's Id and luck, restarts at level 1 and gains one plus.
            mc = md.masterCard.Find(dt => { return dt.id == chara.CardId; });
        }
        if (mc != null) {
            SetCardId(mc.evolution_card_id);
            Id = chara.Id;
            Level = 1;
            Exp = 0;
            Luck = chara.Luck;
            RarePlus = chara.RarePlus + 1;
            // Runs after SetCardId, so it sees the new card ID.
            CharacterData.RecvCharaMaster(this);
        }
        else {
            // Without a master match, the card is derived from the source. Power, luck and price
            // scale by 10/8 with integer math, so Power 100 becomes 125, and the name gains "+";
            // only the regular texture paths are copied.
            Level = 1;
            LevelMax = chara.LevelMax;
            Name = chara.Name + "+";
            Power = chara.Power * 10 / 8;
            Luck = chara.Luck * 10 / 8;
            LuckMax = chara.LuckMax;
            Price = chara.Price * 10 / 8;
            Rare = chara.Rare;
            RarePlus = chara.RarePlus + 1;
            Profile = chara.Profile;
            Id = chara.Id;
            CharaId = chara.CharaId;
            Charm = chara.Charm;
            Skill = chara.Skill;
            Making = chara.Making;
            Friends = chara.Friends;
            PathTexCard = chara.PathTexCard;
            PathTexIcon = chara.PathTexIcon;
            PathTexWhole = chara.PathTexWhole;
        }
    }
}
