/*
 * Flies trail sprites from a position toward preset targets and reports whether any are still
 * flying. The PosType overload looks up the target position and an optional colour by the enum's
 * integer value. The pooled overloads take the first idle locus in LocusArray and return false
 * when all are busy, which lets callers apply an effect directly instead. PlayScore uses one
 * dedicated locus that always flies to ScorePos.
 */
using UnityEngine;

public class PazzleLocus : MonoBehaviour
{
	public enum PosType
	{
		TIME,
		TENSION,
		CHARA_C,//メイン
		CHARA_L,
		CHARA_R,
		CHARA_ALL,
		COIN,
		PRESENT_0,
		PRESENT_1,
		PRESENT_2,
		PRESENT_3,
		VALUE,
	}

	public ss_NguiSpriteLocus LocusScore;
	public ss_NguiSpriteLocus[] LocusArray;
	/// <summary>到達地点</summary>
	public Vector2[] TargetPosArray;
	public Color[] TargetColorArray;
	public Vector2 ScorePos = Vector2.zero;

	void Awake()
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
	}

	public bool Play(Vector2 pos, PosType type, System.Action callback = null)
	{
		int num = (int)type;
		// A type whose index falls outside TargetPosArray returns false without playing.
		// PRESENT_2, for example, is index 9 and needs at least 10 targets. A missing colour entry
		// falls back to white.
		if (num < this.TargetPosArray.Length) {
			Color col = Color.white;
			if (num < this.TargetColorArray.Length) {
				col = this.TargetColorArray[num];
			}
			return this.Play(pos, this.TargetPosArray[num], col, callback);
		}
		return false;
	}

	/// <summary>
	/// 軌跡呼び出し
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="aim">Aim.</param>
	public bool Play(Vector2 pos, Vector2 aim, System.Action callback = null)
	{
		ss_NguiSpriteLocus locus = this.GetEmpty();
		if (locus != null) {
			locus.SetEndCallback(callback, false);
			locus.Play(pos, aim);
			return true;
		}
		return false;
	}

	public bool Play(Vector2 pos, Vector2 aim, Color col, System.Action callback = null)
	{
		ss_NguiSpriteLocus locus = this.GetEmpty();
		if (locus != null) {
			locus.SetEndCallback(callback, false);
			locus.SetColor(col);
			locus.Play(pos, aim);
			return true;
		}
		return false;
	}

	public bool IsPlay()
	{
		for (int i = 0; i < this.LocusArray.Length; i++) {
			if (this.LocusArray[i].IsPlay()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A null result makes both pooled Play overloads return false.
	/// </summary>
	private ss_NguiSpriteLocus GetEmpty()
	{
		for (int i = 0; i < this.LocusArray.Length; i++) {
			if (!this.LocusArray[i].IsPlay()) {
				return this.LocusArray[i];
			}
		}
		return null;
	}

	public void PlayScore(Vector2 pos, System.Action callback = null)
	{
		// This does not check IsPlay, so a call restarts the single score locus even while it is
		// in flight.
		this.LocusScore.SetEndCallback(callback, true);
		this.LocusScore.Play(pos, this.ScorePos);
	}

	public bool IsPlayScore()
	{
		return this.LocusScore.IsPlay();
	}
}
