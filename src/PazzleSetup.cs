/*
 * Tuning panel for puzzle settings. Start copies the current values from PazzleManager's defaults,
 * PazzleBeat and PazzleScore's tables into UIInput fields as text. The next and back buttons then
 * page through PageArray. Many inputs are optional and skipped when unassigned. The beat fields
 * are filled only when a PazzleBeat exists.
 */
using UnityEngine;

/// <summary>
/// PAZZLE設定ツール
/// </summary>
public class PazzleSetup : MonoBehaviour {

	public UIInput InputBlockX;
	public UIInput InputBlockY;
	public UIInput InputEraseMin;
	public UIInput InputEraseOnpu;
	public UIInput InputBeat;
	public UIInput InputBeatMax;
	public UIInput InputBeatSec;
	public UIInput[] InputScoreArray;
	public UIInput InputScoreOver;
	public UIInput InputScoreFail;

	public UIInput[] InputOnpuScoreArray;
	public UIInput[] InputRankArray;
	public UIInput[] InputFeverLimitArray;
	public UIInput[] InputFeverSecArray;

	public GameObject[] PageArray;

	PazzleManager m_manager;
	PazzleBeat m_beat;
	PazzleScore m_score;

	/// <summary>
	/// Index of the visible page; it starts at 0.
	/// </summary>
	int m_page;
	//============================================================
	/// <summary>
	/// 起動
	/// </summary>
	//============================================================
	void Awake(){
		m_manager = FindObjectOfType<PazzleManager>();
		m_beat = FindObjectOfType<PazzleBeat>();
		m_score = FindObjectOfType<PazzleScore>();
	}
	//============================================================
	/// <summary>
	/// 開始
	/// </summary>
	//============================================================
	void Start(){

		// 初期値
		InputBlockX.value = string.Empty + m_manager.DefaultBlockLineX;
		InputBlockY.value = string.Empty + m_manager.DefaultBlockLineY;
		if(InputEraseMin != null){
			InputEraseMin.value = string.Empty + m_manager.DefaultBlockEraseMin;
		}
		if(InputEraseOnpu != null){
			InputEraseOnpu.value = string.Empty + m_manager.DefaultBlockEraseOnpu;
		}
		if(m_beat != null){
			InputBeat.value = string.Empty + m_beat.BeatCount;	
			InputBeatMax.value = string.Empty + m_beat.BeatMax;	
			// Beat seconds are shown as whole milliseconds: 0.5 displays "500".
			InputBeatSec.value = string.Empty + (int)(m_beat.BeatSec * 1000f);	
		}
		// Input i shows EraseScoreList[i+1], the score for erasing i+2 blocks, so the list needs
		// at least one more entry than there are inputs.
		for(int i = 0; i < InputScoreArray.Length;i++){
			InputScoreArray[i].value = string.Empty + m_score.EraseScoreList[i+1];
		}
		if(InputScoreOver != null){
			InputScoreOver.value = string.Empty + m_score.EraseOverScore;
		}
		if(InputScoreFail != null){
			InputScoreFail.value = string.Empty + m_score.FailedScore;
		}

		if(InputOnpuScoreArray != null){
			for(int i = 0;i < InputOnpuScoreArray.Length;i++){
				// The onpu, rank and fever inputs map one to one onto their source arrays, which
				// must be at least as long as the input arrays.
				InputOnpuScoreArray[i].value = string.Empty + m_score.EraseBombScoreList[i];
			}
		}
		if(InputRankArray != null){
			for(int i = 0;i < InputRankArray.Length;i++){
				InputRankArray[i].value = string.Empty + m_score.RankScoreList[i];
			}
		}
		if(InputFeverLimitArray != null){
			for(int i = 0;i < InputFeverLimitArray.Length;i++){
				InputFeverLimitArray[i].value = string.Empty + m_manager.DefaultFeverLimitArray[i];
			}
		}
		if(InputFeverSecArray != null){
			for(int i = 0;i < InputFeverSecArray.Length;i++){
				InputFeverSecArray[i].value = string.Empty + m_manager.DefaultFeverSecArray[i];
			}
		}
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
	/// ページ切り替え
	/// </summary>
	//============================================================
	void ChangePage(int add){

		// The target page is clamped: with 3 pages, pressing next on page 2 stays there and
		// toggles nothing.
		int next = ss_u.Clampi(m_page + add,0,PageArray.Length-1);
		if(next != m_page){

			PageArray[m_page].SetActive(false);
			PageArray[next].SetActive(true);
			m_page = next;
		}
	}
	/// <summary>
	/// Button handlers for moving one page forward or back.
	/// </summary>
	public void PushPageNext(){
		ChangePage(1);
	}
	public void PushPageBack(){
		ChangePage(-1);
	}
}
//EOF
