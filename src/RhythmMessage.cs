/*
 * Shows rhythm-game feedback with NGUI tweens: a score popup for each success kind, pooled
 * floating "like" texts for each kind, and finish-bonus banners. Init must run first, because it
 * builds the text pool and caches the popup components that DspMetyaIine, DspIineText and
 * DspFinishBonus reuse. A pooled text counts as free while it is inactive, and OnTweenFinish
 * returns it to the pool by deactivating it, so the pool size caps how many texts float at once.
 */
using UnityEngine;

public class RhythmMessage : MonoBehaviour
{
	public Transform MetyaIineRoot;
	/// <summary>
	/// One popup object per success kind, indexed by the kind's integer value; each needs a
	/// TweenPosition, a TweenAlpha and a UILabel on its first child.
	/// </summary>
	public GameObject[] MetyaIines;
	public Transform[] IineTextRoots;
	/// <summary>
	/// Element 0 is the top and element 1 the bottom of the random Y band that StartIineMove picks
	/// from.
	/// </summary>
	public int[] IineTextYRange;
	public GameObject[] FinishBonuses;
	public int IineTextCnt = 6;
	public float FinishBonusDspTime = 1.5f;
	public float FinishBonusAlphaTime = 0.2f;
	public float FinishBonusIineDelayTime = 0.5f;
	public float MetyaIinesInitY = 440;
	public float MetyaIinesInitScale = 0.05f;

	class IineTextT
	{
		public GameObject					Obj;
		public TweenPosition				TweenPos;
	}
	class MetyaIineT
	{
		public GameObject					Obj;
		public TweenPosition				TweenPos;
		public TweenAlpha					TweenA;
		public UILabel						Label;
	}

	/// <summary>
	/// Indexed as [success kind, slot]; slot 0 is the object already placed under the root, and the
	/// other slots hold clones of it.
	/// </summary>
	IineTextT[,]							IineText;
	MetyaIineT[]							MetyaIine = new MetyaIineT[(int)RhythmPart.SuccessT.CNT];
	/// <summary>
	/// Y of the most recently launched text, kept so the next text lands at least 200 units away
	/// from it.
	/// </summary>
	float									IineYPos;
	/// <summary>
	/// Root position saved by Init and restored by the first popup shown with re_pos true.
	/// </summary>
	Vector3									MetyaIinesPos = Vector3.zero;
	
	
	public void Init() // 最初に1回だけ
	{
		IineText = new IineTextT[(int)RhythmPart.SuccessT.CNT,IineTextCnt];

		CreateIineText();

		for(int Cnt=0; Cnt<(int)RhythmPart.SuccessT.CNT; ++Cnt){
			MetyaIineT Mi = new MetyaIineT();
			Mi.Obj = MetyaIines[Cnt];
			Mi.TweenPos = MetyaIines[Cnt].GetComponent<TweenPosition>();
			Mi.TweenA = MetyaIines[Cnt].GetComponent<TweenAlpha>();
			Mi.Label = MetyaIines[Cnt].transform.GetChild(0).GetComponent<UILabel>();
			MetyaIine[Cnt] = Mi;
		}

		MetyaIinesPos = MetyaIineRoot.localPosition;
		// The root is parked at MetyaIinesInitY with a tiny scale so the dummy popups below barely
		// show; the first call with re_pos true puts it back at its saved position and scale 1.
		MetyaIineRoot.localPosition = new Vector3(0, MetyaIinesInitY, 0);
		MetyaIineRoot.localScale = new Vector3(MetyaIinesInitScale, MetyaIinesInitScale, 1.0f);

		// ダミー表示でResourcesから展開させる
		DspMetyaIine(999, RhythmPart.SuccessT.SMALL, false);
		DspMetyaIine(999, RhythmPart.SuccessT.MIDDLE, false);
		DspMetyaIine(999, RhythmPart.SuccessT.BIG, false);
		OffFinishBonus();
	}

	void CreateIineText() // 最初に1回だけ
	{
		// 最初の１個は初期表示したものそのまま
		for(int SubDrop=0; SubDrop<(int)RhythmPart.SuccessT.CNT; ++SubDrop){
			GameObject Obj0 = IineTextRoots[SubDrop].GetChild(0).gameObject;
			var Iine0 = new IineTextT();
			Iine0.Obj = Obj0;
			Iine0.TweenPos = Iine0.Obj.GetComponent<TweenPosition>();
			IineText[SubDrop,0] = Iine0;
			// Clones are parented with worldPositionStays false so they keep the template's local
			// layout, and they copy its name.
			for(int Cnt=1; Cnt<IineTextCnt; ++Cnt){
				var Obj = Instantiate(Obj0);
				var Iine = new IineTextT();
				Iine.Obj = Obj;
				Iine.Obj.transform.SetParent(IineTextRoots[SubDrop], false);
				Iine.Obj.name = Obj0.name;
				Iine.TweenPos = Iine.Obj.GetComponent<TweenPosition>();
				IineText[SubDrop,Cnt] = Iine;
			}
		}
		// Every slot, the template included, starts hidden, so all slots are free for DspIineText.
		for(int SubDrop=0; SubDrop<(int)RhythmPart.SuccessT.CNT; ++SubDrop){
			for(int Cnt=0; Cnt<IineTextCnt; ++Cnt){
				IineText[SubDrop,Cnt].Obj.SetActive(false);
			}
		}
	}

	void OffMetyaIine()
	{
		for(int Cnt=0; Cnt<(int)RhythmPart.SuccessT.CNT; ++Cnt){
			MetyaIine[Cnt].Obj.SetActive(false);
		}
	}

	public void DspMetyaIine(int notes_score, RhythmPart.SuccessT success, bool re_pos) // PARTから毎回呼ばれる
	{
		// re_pos also hides the popups of the other kinds, so only the new one shows.
		if(re_pos){
			MetyaIineRoot.localPosition	= MetyaIinesPos;
			MetyaIineRoot.localScale = new Vector3(1, 1, 1);
			OffMetyaIine();
		}
		var Mi = MetyaIine[(int)success];
		Mi.Obj.SetActive(true);
		Mi.TweenPos.enabled = true;
		Mi.TweenPos.ResetToBeginning();
		Mi.TweenA.enabled = true;
		Mi.TweenA.ResetToBeginning();
		Mi.Label.text = notes_score.ToString() + "いいね❤";
	}

	public void DspIineText(RhythmPart.SuccessT success) // PARTから毎回呼ばれる
	{
		int SubDrop = (int)success;
		IineTextT Free = null;
		// The loop does not break, so the last inactive slot is the one used; if every slot is
		// active, the request is dropped.
		for(int Cnt=0; Cnt<IineTextCnt; ++Cnt){
			if(IineText[SubDrop,Cnt].Obj.activeSelf == false){
				Free = IineText[SubDrop,Cnt];
			}
		}
		if(Free != null){
			StartIineMove(Free, 0.0f);
		}
	}

	void StartIineMove(IineTextT iine, float delay)
	{
		iine.Obj.SetActive(true);
		iine.TweenPos.enabled = true;
		float Y = IineYPos;
		// Y starts equal to IineYPos, so the loop always draws at least once. Example: a range of
		// {300,-300} gives Y = 300 - Random.Range(0,600), which is 300 down to -299, redrawn until
		// it differs from the previous Y by 200 or more.
		while(Mathf.Abs(Y-IineYPos) < 200){
			Y = IineTextYRange[0] - Random.Range(0, (IineTextYRange[0]-IineTextYRange[1]));
		}
		IineYPos = Y;
		Vector3 From = iine.TweenPos.from;
		From.y = Y;
		iine.TweenPos.from = From;
		Vector3 To = iine.TweenPos.to;
		To.y = Y;
		iine.TweenPos.to = To;
		// The start delay is a random fraction from 0.00 to 0.99 of delay; a delay of zero gives
		// an immediate start.
		iine.TweenPos.delay = (Random.Range(0, 100) / 100.0f) * delay;
		iine.TweenPos.ResetToBeginning();
	}

	void OffFinishBonus()
	{
		foreach(var Fb in FinishBonuses){
			Fb.SetActive(false);
		}
	}

	public void DspFinishBonus(int idx) // PARTから呼ばれる
	{
		var Fb = FinishBonuses[idx];
		Fb.SetActive(true);
		for(int Cnt=0; Cnt<Fb.transform.childCount; ++Cnt){
			Transform Trans = Fb.transform.GetChild(Cnt);
			TweenAlpha TweenA = Trans.GetComponent<TweenAlpha>();
			// Each child stays opaque for FinishBonusDspTime minus FinishBonusAlphaTime and then
			// fades out over FinishBonusAlphaTime; with the defaults that is 1.3 s visible and a
			// 0.2 s fade.
			TweenA.enabled = true;
			TweenA.to = 0.0f;
			TweenA.duration = FinishBonusAlphaTime;
			TweenA.delay = FinishBonusDspTime - FinishBonusAlphaTime;
			TweenA.ResetToBeginning();
		}

		// idx picks how many free texts burst out: 0 launches every slot of every kind, 1 the
		// first 80%, 2 the first half, 3 half of kind 1 plus all of kind 0, and 4 all of kind 0.
		// Only inactive slots launch, so texts already moving are left alone.
		switch(idx){
		case 0:
			for(int SubDrop=0; SubDrop<(int)RhythmPart.SuccessT.CNT; ++SubDrop){
				for(int Cnt=0; Cnt<IineTextCnt; ++Cnt){
					if(IineText[SubDrop,Cnt].Obj.activeSelf == false){
						StartIineMove(IineText[SubDrop,Cnt], FinishBonusIineDelayTime);
					}
				}
			}
			break;
		case 1:
			for(int SubDrop=0; SubDrop<(int)RhythmPart.SuccessT.CNT; ++SubDrop){
				// With IineTextCnt at 6, the cast truncates 4.8 to 4 slots.
				for(int Cnt=0; Cnt<(int)((float)IineTextCnt * 0.8f); ++Cnt){
					if(IineText[SubDrop,Cnt].Obj.activeSelf == false){
						StartIineMove(IineText[SubDrop,Cnt], FinishBonusIineDelayTime);
					}
				}
			}
			break;
		case 2:
			for(int SubDrop=0; SubDrop<(int)RhythmPart.SuccessT.CNT; ++SubDrop){
				for(int Cnt=0; Cnt<(int)((float)IineTextCnt * 0.5f); ++Cnt){
					if(IineText[SubDrop,Cnt].Obj.activeSelf == false){
						StartIineMove(IineText[SubDrop,Cnt], FinishBonusIineDelayTime);
					}
				}
			}
			break;
		case 3:
			for(int Cnt=0; Cnt<(int)((float)IineTextCnt * 0.5f); ++Cnt){
				if(IineText[1,Cnt].Obj.activeSelf == false){
					StartIineMove(IineText[1,Cnt], FinishBonusIineDelayTime);
				}
			}
			for(int Cnt=0; Cnt<IineTextCnt; ++Cnt){
				if(IineText[0,Cnt].Obj.activeSelf == false){
					StartIineMove(IineText[0,Cnt], FinishBonusIineDelayTime);
				}
			}
			break;
		case 4:
			for(int Cnt=0; Cnt<IineTextCnt; ++Cnt){
				if(IineText[0,Cnt].Obj.activeSelf == false){
					StartIineMove(IineText[0,Cnt], FinishBonusIineDelayTime);
				}
			}
			break;
		case 5:
			// 演出なし
			break;
		}
	}

	/// <summary>
	/// Deactivating the given object marks its pool slot as free again.
	/// </summary>
	public void OnTweenFinish(GameObject obj)
	{
		obj.SetActive(false);
	}

	public void OnTweenFinishBonus(GameObject obj)
	{
		// Hides the whole bonus group that owns the given child, undoing the SetActive call in
		// DspFinishBonus.
		obj.transform.parent.gameObject.SetActive(false);
	}
}
