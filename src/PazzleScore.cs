/*
 * Holds the puzzle's score and coin totals and turns block erasures into points. GetScoreAdd
 * computes one erase's points from inspector tables. AddScore clamps the total to 0..ScoreMax and
 * returns the amount actually applied. AddScore does not refresh the score label. Callers refresh
 * it with UpdateScoreLabel, which PazzlePanelFront hands to PazzleLocus as the end-of-flight
 * callback, whereas AddMoney updates the coin label itself. GetRank maps the score onto
 * RankScoreList, and the Change methods overwrite table entries at runtime.
 */
using UnityEngine;

/// <summary>
/// パズルのスコア管理
/// </summary>
public class PazzleScore : MonoBehaviour {
	/// <summary>
	/// Upper clamps for the totals; neither total can drop below 0.
	/// </summary>
	public int ScoreMax = 99999999;
	public int MoneyMax = 99999;

	/// <summary>
	/// Coins per erased block; Setup overwrites it with the piece count.
	/// </summary>
	public int AddEraseMoney = 5;	// 獲得金貨

	/// <summary>
	/// Indexed by erase count minus one; EraseOverScore is added per block beyond the table, and
	/// FailedScore is what AddScoreFail adds.
	/// </summary>
	public int[] EraseScoreList;
	public int EraseOverScore;
	public int FailedScore;

	/// <summary>
	/// Bomb points by erase count minus one; rank thresholds; multipliers indexed by block type,
	/// whose length also limits which types score as normal erases.
	/// </summary>
	public int[] EraseBombScoreList;
	public int[] RankScoreList;
	public float[] EraseRateList;

	int m_score;
	int m_money;
	PazzlePanelInfo m_info;
	PazzleCharaDeck m_deck;

	public int Score{
		get{ return m_score; }
	}
	public int Money{
		get{ return m_money; }
	}

	//============================================================
	/// <summary>
	/// 起動
	/// </summary>
	//============================================================
	void Awake(){
		m_info = FindObjectOfType<PazzlePanelInfo>();
		m_deck = FindObjectOfType<PazzleCharaDeck>();
	}

	//============================================================
	/// <summary>
	/// 開始
	/// </summary>
	//============================================================
	void Start(){
		// Shows the starting score of 0 on the info panel.
		m_info.UpdateLabelScore(m_score);
	}

	//============================================================
	/// <summary>
	/// 更新
	/// </summary>
	//============================================================
	void Update(){
	}

	//============================================================
	/// <summary>
	/// 固定更新
	/// </summary>
	//============================================================
	void FixedUpdate(){
	}

	//============================================================
	/// <summary>
	/// 後更新
	/// </summary>
	//============================================================
	void LateUpdate(){
	}

	//============================================================
	/// <summary>
	/// リセット
	/// </summary>
	//============================================================
	public void Reset(){
		// Clears the score and refreshes its label; the coin total is left as is.
		m_score = 0;
		m_info.UpdateLabelScore(m_score);
	}
	
	//============================================================
	/// <summary>
	/// パズル開始直前セットアップ
	/// </summary>
	//============================================================
	public void Setup(int piece_count){
		// Each erased block then earns piece_count coins.
		AddEraseMoney = piece_count;
	}

	//============================================================
	/// <summary>
	/// 獲得スコア追加
	/// </summary>
	//============================================================
	public int AddScore(int erase_count,PazzleBlock.BlockType block_type,int chara_type = -1){
		return AddScore(GetScoreAdd(erase_count,block_type,chara_type));
	}
	public int AddScore(int val){

		int prev = m_score;
		// With the score at 99999990 and val 20, the total becomes 99999999 and 9 is returned.
		// With the score at 5 and val -10, the total becomes 0 and -5 is returned.
		int next = ss_u.Clampi(m_score + val,0,ScoreMax);
		val = next - prev;
		m_score = next;

		return val;
	}

	//============================================================
	/// <summary>
	/// スコア表示を更新
	/// </summary>
	//============================================================
	public void UpdateScoreLabel(){
		m_info.UpdateLabelScore(m_score);
	}

	//============================================================
	/// <summary>
	/// 失敗ペナルティ追加
	/// </summary>
	//============================================================
	public int AddScoreFail(){
		return AddScore(FailedScore);
	}

	//============================================================
	/// <summary>
	/// 獲得スコアを取得
	/// </summary>
	//============================================================
	public int GetScoreAdd(int erase_count,PazzleBlock.BlockType block_type,int chara_type = -1){

		// An erase count of zero or below scores 0.
		int pt = 0;
		int bonus = 0;
		if(erase_count > 0){

			// 爆弾消し
			if(block_type == PazzleBlock.BlockType.BOMB){
				// The index is count minus one, clamped to the table: with 3 entries, erasing 5
				// reads entry 2. No character bonus applies to bombs.
				pt = EraseBombScoreList[ss_u.Clampi(erase_count-1,0,EraseBombScoreList.Length-1)];
			}

			// 通常消し
			else if(block_type < (PazzleBlock.BlockType)EraseRateList.Length){

				int num = erase_count-1;
				// With 5 table entries, erasing 8 gives num 7, reads entry 4, then adds (7 - 5 +
				// 1) = 3 times EraseOverScore.
				pt = EraseScoreList[ss_u.Clampi(num,0,EraseScoreList.Length-1)];

				// 最大数以上消したら
				if(num >= EraseScoreList.Length){
					pt += (num - EraseScoreList.Length + 1) * EraseOverScore;
				}

				// 属性ブロック
				if(block_type < (PazzleBlock.BlockType)EraseRateList.Length){
					// The multiplier result is truncated by the int cast: 300 at rate 1.5 gives
					// 450.
					pt = (int)(pt * EraseRateList[(int)block_type]);
				}

				// キャラボーナス
				bonus = m_deck.GetCharaBonusRate(chara_type);
			}
			if(bonus != 0){
				// 450 points with a 10 percent bonus add 450 * 10 / 100 = 45, giving 495.
				pt += ss_u.Round(pt * bonus / 100);
			}
		}
		return pt;
	}

	//============================================================
	/// <summary>
	/// 現在獲得スコアから得ているランクを取得
	/// </summary>
	//============================================================
	public int GetRank(){

		// Scans from the highest threshold down. With thresholds 1000, 5000 and 20000, a score of
		// 6000 is rank 2 and a score below 1000 is rank 0.
		for(int i = RankScoreList.Length - 1;i >= 0;i--){
			if(m_score >= RankScoreList[i]){
				return i + 1;
			}
		}
		return 0;
	}

	//============================================================
	/// <summary>
	/// 消した数だけ獲得金貨追加
	/// </summary>
	//============================================================
	public int AddMoney(int erase_count,PazzleBlock.BlockType block_type){
		// Coins equal erase count times AddEraseMoney, e.g. 4 blocks at 5 each give 20.
		return AddMoney(erase_count * AddEraseMoney);
	}
	//============================================================
	public int AddMoney(int val){

		int prev = m_money;
		// Clamped to 0..MoneyMax like the score; the label shows the new total and the applied
		// change is returned.
		int next = ss_u.Clampi(m_money + val,0,MoneyMax);
		val = next - prev;
		m_money = next;

		m_info.UpdateLabelMoney(next);

		return val;
	}

	//============================================================
	/// <summary>
	/// チームボーナス演出再生
	/// </summary>
	//============================================================
	public void PlayTeamBonus(){
		PazzleLocus locus = FindObjectOfType<PazzleLocus>();
		// Starts a score flight from (0,250); the team bonus is added when the flight calls back.
		locus.PlayScore(new Vector2(0f,250f),AddTeamBonus);
	}

	//============================================================
	/// <summary>
	/// チームボーナスを加算
	/// </summary>
	//============================================================
	void AddTeamBonus(){
		// Adds the selected team's Power and refreshes the label at once.
		int val = CharacterData.Instance.GetSelectTeam().Power;
		AddScore(val);
		UpdateScoreLabel();
	}

	//============================================================
	/// <summary>
	/// スコア変更(消した数)
	/// </summary>
	//============================================================
	public bool ChangeScoreAdd(int erase_count,int val){
		// Erase counts of 0 and 1 both map to entry 0. An index past the table changes nothing and
		// returns false.
		int num = Mathf.Max(0,erase_count-1);
		if(num < EraseScoreList.Length){
			EraseScoreList[num] = val;
			ss_u.PRINT("Erase " + (num+1) + " add : " + val);
			return true;
		}
		return false;
	}

	//============================================================
	/// <summary>
	/// スコア変更(ランク)
	/// </summary>
	//============================================================
	public bool ChangeRankScore(int rank,int val){
		// Ranks 0 and 1 both map to the first threshold; an out-of-range rank returns false.
		int num = Mathf.Max(0,rank-1);
		if(num < RankScoreList.Length){
			RankScoreList[num] = val;
			ss_u.PRINT("Rank " + (num+1) + " score : " + val);
			return true;
		}
		return false;
	}

	//============================================================
	/// <summary>
	/// スコア変更(おんぷ)
	/// </summary>
	//============================================================
	public bool ChangeBombScoreAdd(int num,int val){
		// Unlike the other two, num is used directly as the index, while the log prints num+1.
		if(num < EraseBombScoreList.Length){
			EraseBombScoreList[num] = val;
			ss_u.PRINT("Bomb " + (num+1) + " score : " + val);
			return true;
		}
		return false;
	}
}
