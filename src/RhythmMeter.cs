/*
 * Draws a progress bar that fills while background track 0 of the sibling RhythmSound plays. Init
 * records the bar's full width and hides it, SetBgmDuration fixes the time span, and UpdateSub,
 * called each frame, advances a three-step state (waiting for play, playing, finished) and resizes
 * the bar.
 */
using UnityEngine;

public class RhythmMeter : MonoBehaviour
{
	public GameObject                       MeterRoot;
	public UISprite                         MeterBar;

	RhythmSound                             RSound	= null;
	bool                                    BgmPlayed;
	float                                   BgmStartTime;
	float                                   BgmEndTime;
	int                                     BarSize;
	int                                     ProcCnt;


	void Awake()
	{
		RSound = GetComponent<RhythmSound>();
	}

	public void Init()
	{
		// The bar's authored width, used as the 100% size.
		BarSize = MeterBar.width;
		MeterBar.gameObject.SetActive(false);
	}

	public void SetBgmDuration(float start_time)
	{
		BgmStartTime = start_time;
		BgmEndTime = RSound.GetLengthBgm(0);
		print("BgmStartTime=" + BgmStartTime.ToString("f5") + " BgmEndTime=" + BgmEndTime.ToString("f5"));
	}

	public void UpdateSub(float delta_time) // PARTから毎回呼ばれる
	{
		UpdateBarSize();
		// The steps only move forward: 0 waits for playback to start, 1 waits for it to stop, and
		// 2 holds.
		switch(ProcCnt){
		case 0:
			if(RSound.IsPlayBgm(0) == true){
				BgmPlayed = true;
				++ProcCnt;
			}
			break;
		case 1:
			if(RSound.IsPlayBgm(0) == false){
				++ProcCnt;
			}
			break;
		case 2:
			break;
		}
	}

	void UpdateBarSize()
	{
		if(BgmPlayed == true){
			float Rate = 0;
			if(RSound.IsPlayBgm(0) == true){
				float PlayTime = RSound.GetPlayTimeBgm(0);
				float Dur = PlayTime - BgmStartTime;
				// Example: with a start of 2, an end of 62 and a play time of 32, the rate is
				// 30/60 = 0.5, so the width is half of BarSize.
				Rate = Mathf.Clamp(Dur / (BgmEndTime - BgmStartTime), 0, 1);
			} else {
				// Once playback has ended, the bar stays full.
				Rate = 1;
			}
			// The bar stays hidden until progress is above zero.
			if(Rate > 0){
				MeterBar.gameObject.SetActive(true);
				MeterBar.width = (int)((float)BarSize * Rate);
			}
		}
	}
}
