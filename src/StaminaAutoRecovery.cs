/*
 * Tracks stamina regeneration in Unix seconds and survives scene loads. ResetRecoverAt takes the
 * last recovery time, reads the recovery interval from master config on its first call, and
 * returns how many points have regenerated since then. Update checks once per new second, adds one
 * point through the header at each interval, and refreshes the time left until full.
 */
using UnityEngine;
using System;
using sspackage;


public class StaminaAutoRecovery : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public int ResetRecoverAt(long recover_at)
	{
		RecoverAt = recover_at;
		DateTime current = sspackage.DateTimeHelper.FromUnixtime(RecoverAt);

		if(!IsExec)
		{
			var master = WebMasterData.Instance.Master;
			var list = (master != null)? master.masterGameConfig : null;
			if(list != null)
			{
				var recover_config = list.Find (a => a.name == "stamina_recover_second");
				if (recover_config != null) {
					RecoverSecond = int.Parse (recover_config.value);
				}
			}
			IsExec = true;
		}
		NowAt = DateTimeHelper.GetUnixtime(DateTimeHelper.JstNow());
		// Example: an interval of 300, recover_at 1000 and now 1700 give 2 points, with the next
		// recovery at 1900.
		int add_val = (int)(NowAt - RecoverAt) / RecoverSecond;
		RecoverNextAt = (add_val+1) * RecoverSecond + RecoverAt;

		print("add_stamina=" + add_val + " Nextdate=" + DateTimeHelper.FromUnixtime(RecoverNextAt).ToString());

		if(UserPrefs.Instance.User.Resource.stamina < UserPrefs.Instance.User.StaminaMax)
		{
			int missing_stamina = (UserPrefs.Instance.User.StaminaMax - UserPrefs.Instance.User.Resource.stamina);
			// Example: 20 missing points at 300 s each put full recovery 6000 s after recover_at.
			FullRecoverAt = missing_stamina * RecoverSecond + RecoverAt;
		}
		else
		{
			FullRecoverAt = RecoverAt;
		}
		return add_val;
	}

	void Update()
	{
		if(IsExec)
		{
			long now_unix = DateTimeHelper.GetUnixtime(DateTimeHelper.JstNow());
			if(now_unix != NowAt)
			{
				NowAt = now_unix;
				// At most one point is added per changed second, so a gap of several intervals is
				// caught up one point per second.
				if(NowAt >= RecoverNextAt)
				{
					Header.Instance.RecoveryStamina();
					RecoverNextAt += RecoverSecond;
				}
				Header.Instance.DspFullRecoverTime(FullRecoverAt);
			}
		}
	}

	int RecoverSecond = 300;	//回復にかかる時間(秒)
	long RecoverAt;			//スタミナ回復基準日時(前回回復時間)
	long RecoverNextAt;		//次回復日時(計算値)
	long FullRecoverAt;
	long NowAt;				//現在日時
	bool IsExec;
}
