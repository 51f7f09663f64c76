/*
 * Holds the single user record: device settings and unsent purchase data stored in PlayerPrefs,
 * plus server state applied by the Web methods and the user/profile and user/home callbacks.
 * Instance creates it and reads PlayerPrefs on first access, and changes reach the device only
 * when Save is called. Each request clears its Done and Ok flags and its callback sets them, and
 * callers such as TitleMain poll them from coroutines. Server lists are either replaced whole or
 * merged by id through Modify.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using net;

/// <summary>
/// ユーザーデータの管理 (端末への保存とサーバーの状態の反映)
/// </summary>
public class UserPrefs
{
	/// <summary>
	/// Prefix of every key, as in "user.UUId"; DeleteAll lists the same names, so a key added to
	/// Load and Save must be added there too.
	/// </summary>
	private const string KEY = "user.";

	private static UserPrefs s_inst = null;

	private UserData m_user = new UserData();
	/// <summary>
	/// Time of the last user/home send, taken at construction until the first send, so
	/// WebAPIUserHomeCallAfterTime counts from first access.
	/// </summary>
	private float m_user_home_time;

	/// <summary>Instance. The saved values are read on first use.</summary>
	public static UserPrefs Instance
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = new UserPrefs();
				s_inst.Load();
			}
			return s_inst;
		}
	}

	public UserData User
	{
		get { return m_user; }
	}

	public bool UserProfileCallbackDone = false;
	public bool UserProfileCallbackOk = false;
	public bool UserHomeCallbackDone = false;
	public bool UserHomeCallbackOk = false;

	private UserPrefs()
	{
		m_user_home_time = Time.realtimeSinceStartup;
	}

	//-------------------------------------
	// 端末への保存
	//-------------------------------------
	public void Load()
	{
		m_user.UUId = PlayerPrefs.GetString(KEY + "UUId", string.Empty);
		// Kept as a string because PlayerPrefs stores only int, float and string; the default "0"
		// gives 0 when nothing was saved.
		m_user.AccountId = long.Parse(PlayerPrefs.GetString(KEY + "AccountId", "0"));
		m_user.UserId = PlayerPrefs.GetString(KEY + "UserId", string.Empty);
		m_user.LoginId = PlayerPrefs.GetString(KEY + "LoginId", string.Empty);
		// The three volumes default to 6 when no value has been saved.
		m_user.BGMVolume = PlayerPrefs.GetInt(KEY + "BGMVolume", 6);
		m_user.SEVolume = PlayerPrefs.GetInt(KEY + "SEVolume", 6);
		m_user.VoiceVolume = PlayerPrefs.GetInt(KEY + "VoiceVolume", 6);
		m_user.AgeRegisterDone = PlayerPrefs.GetInt(KEY + "AgeRegisterDone", 0);
		m_user.PurchaseProductId = PlayerPrefs.GetString(KEY + "PurchaseProductId", string.Empty);
		m_user.PurchaseReceipt = PlayerPrefs.GetString(KEY + "PurchaseReceipt", string.Empty);
		m_user.PurchaseSignature = PlayerPrefs.GetString(KEY + "PurchaseSignature", string.Empty);
	}

	public void Save()
	{
		PlayerPrefs.SetString(KEY + "UUId", m_user.UUId);
		PlayerPrefs.SetString(KEY + "AccountId", m_user.AccountId.ToString());
		PlayerPrefs.SetString(KEY + "UserId", m_user.UserId);
		PlayerPrefs.SetString(KEY + "LoginId", m_user.LoginId);
		PlayerPrefs.SetInt(KEY + "BGMVolume", m_user.BGMVolume);
		PlayerPrefs.SetInt(KEY + "SEVolume", m_user.SEVolume);
		PlayerPrefs.SetInt(KEY + "VoiceVolume", m_user.VoiceVolume);
		PlayerPrefs.SetInt(KEY + "AgeRegisterDone", m_user.AgeRegisterDone);
		PlayerPrefs.SetString(KEY + "PurchaseProductId", m_user.PurchaseProductId);
		PlayerPrefs.SetString(KEY + "PurchaseReceipt", m_user.PurchaseReceipt);
		PlayerPrefs.SetString(KEY + "PurchaseSignature", m_user.PurchaseSignature);
		// ToBinary keeps the whole 64-bit value and GetDate reverses it with FromBinary.
		PlayerPrefs.SetString(KEY + "Date", DateTime.Now.ToBinary().ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Deletes this user's saved keys and starts a blank user; other saved data (asset version,
	/// master data) stays.
	/// </summary>
	public void DeleteAll()
	{
		string[] keys = { "UUId", "AccountId", "UserId", "LoginId", "BGMVolume", "SEVolume", "VoiceVolume",
			"AgeRegisterDone", "PurchaseProductId", "PurchaseReceipt", "PurchaseSignature", "Date" };
		for (int i = 0; i < keys.Length; i++)
		{
			PlayerPrefs.DeleteKey(KEY + keys[i]);
		}
		PlayerPrefs.Save();
		// The keys are deleted and saved first; the blank record then stays in memory until a Save
		// writes it back.
		m_user = new UserData();
	}

	/// <summary>
	/// 最後に保存した日時 (未保存なら DateTime.MinValue)
	/// </summary>
	public DateTime GetDate()
	{
		return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(KEY + "Date", "0")));
	}

	/// <summary>
	/// 未送信の課金を記録する (Save で端末に残る)
	/// </summary>
	public void SetShopPurchaseError(string product_id, string receipt, string signature)
	{
		m_user.PurchaseProductId = product_id;
		m_user.PurchaseReceipt = receipt;
		m_user.PurchaseSignature = signature;
	}

	//-------------------------------------
	// サーバーの状態の反映
	//-------------------------------------
	public void WebSetProfileInfo(ProfileInfo profile)
	{
		m_user.Profile = profile;
	}

	/// <summary>
	/// Also restarts the stamina refill timer from staminaRecoverAt and adds the stamina refilled
	/// since then.
	/// </summary>
	public void WebSetResourceInfo(ResourceInfo resource)
	{
		m_user.Resource = resource;
		StaminaAutoRecovery recovery = UnityEngine.Object.FindObjectOfType<StaminaAutoRecovery>();
		if (recovery != null)
		{
			// ResetRecoverAt's result is added through AddStamina, so the refill cannot push
			// stamina past StaminaMax; with no StaminaAutoRecovery object present, the server's
			// stamina stands as sent.
			AddStamina(recovery.ResetRecoverAt(resource.staminaRecoverAt));
		}
	}

	/// <summary>
	/// Refills up to StaminaMax; stamina already above it stays. Returns the new stamina.
	/// </summary>
	public int AddStamina(int add)
	{
		int max = m_user.StaminaMax;
		if (m_user.Resource.stamina < max)
		{
			// With max 100: stamina 95 plus 10 gives 100; stamina 120 skips this branch and stays
			// at 120.
			m_user.Resource.stamina = Mathf.Min(m_user.Resource.stamina + add, max);
		}
		return m_user.Resource.stamina;
	}

	public void WebModifyItemInfo(List<ItemInfo> items)
	{
		Modify(m_user.ItemInfo, items, (a, b) => a.itemId == b.itemId);
	}

	public void WebModifyStoryInfo(List<StoryInfo> stories)
	{
		Modify(m_user.StoryInfo, stories, (a, b) => a.storyId == b.storyId);
	}

	public void WebModifyGalleryInfo(List<GalleryInfo> galleries)
	{
		Modify(m_user.GalleryInfo, galleries, (a, b) => a.galleryId == b.galleryId);
	}

	/// <summary>
	/// Replaces the entries with the same key and appends the new ones.
	/// </summary>
	private static void Modify<T>(List<T> list, List<T> changed, Func<T, T, bool> same)
	{
		for (int i = 0; i < changed.Count; i++)
		{
			T one = changed[i];
			// Example: list ids {1,2} and changed {2,3} give {1, new 2, 3}; when changed holds one
			// id twice, the first is appended and the second then replaces it.
			int index = list.FindIndex(dt => same(dt, one));
			if (index >= 0)
			{
				list[index] = one;
			}
			else
			{
				list.Add(one);
			}
		}
	}

	public void WebSetEventScoreInfo(EventScoreInfo event_score)
	{
		m_user.EventScoreInfo = event_score;
	}

	public void WebSetNoticeInfo(List<NoticeInfo> notices)
	{
		m_user.NoticeInfo = notices;
	}

	public void WebSetPresentInfo(List<PresentInfo> presents)
	{
		m_user.PresentInfo = presents;
	}

	public void WebRemovePresentInfo(List<long> present_ids)
	{
		// Every entry whose presentId is listed is removed; ids with no matching entry are
		// ignored.
		m_user.PresentInfo.RemoveAll(dt => present_ids.Contains(dt.presentId));
	}

	/// <summary>
	/// パズル結果で届いたプレゼントの数を加算
	/// </summary>
	public void WebPazzleResultPresentCountUp(List<PresentInfo> presents)
	{
		// Only the count grows; PresentInfo itself is left unchanged.
		m_user.PresentCount += presents.Count;
	}

	//-------------------------------------
	// user/profile
	//-------------------------------------
	/// <summary>
	/// Sends user/profile and applies the reply here and in CharacterData. Done is set on success,
	/// or on failure once the error dialog's retry or close is pressed; Ok only on success.
	/// </summary>
	public void WebAPIUserProfile()
	{
		// Cleared before the send, so a caller polling them never sees the previous request's
		// result.
		UserProfileCallbackDone = false;
		UserProfileCallbackOk = false;
		WebAPI.UserProfile(UserProfileCallback);
	}

	private void UserProfileCallback(ResponseUserProfile response, int error_code)
	{
		if (error_code != 0)
		{
			// Retry and close set the same state here, leaving the choice to resend to the polling
			// caller.
			WebApiErrorDialogCommand.Instance.SetRetryAction(() => { drop.Web.SetRetryMode(true); UserProfileCallbackDone = true; });
			WebApiErrorDialogCommand.Instance.SetCloseAction(() => { drop.Web.SetRetryMode(true); UserProfileCallbackDone = true; });
			return;
		}
		WebSetProfileInfo(response.profile);
		WebSetResourceInfo(response.resource);
		m_user.ItemInfo = response.items;
		m_user.StoryInfo = response.stories;
		m_user.GalleryInfo = response.galleries;
		m_user.EventScoreInfo = response.eventScore;
		m_user.OtherProfileInfo = response.recommendUsers;
		CharacterData.Instance.RecvServer(response);
		// Ok and Done are set last, after CharacterData has the reply, so a poller that sees Done
		// finds every list applied.
		UserProfileCallbackOk = true;
		UserProfileCallbackDone = true;
	}

	//-------------------------------------
	// user/home
	//-------------------------------------
	/// <summary>
	/// 前回の user/home 送信からの秒数
	/// </summary>
	public float WebAPIUserHomeCallAfterTime
	{
		// Real time, unaffected by Time.timeScale.
		get { return Time.realtimeSinceStartup - m_user_home_time; }
	}

	/// <summary>
	/// Sends user/home; the flags work as for WebAPIUserProfile.
	/// </summary>
	public void WebAPIUserHome()
	{
		UserHomeCallbackDone = false;
		UserHomeCallbackOk = false;
		// Taken when the request is sent, not when the reply arrives.
		m_user_home_time = Time.realtimeSinceStartup;
		WebAPI.UserHome(UserHomeCallback);
	}

	private void UserHomeCallback(ResponseUserHome response, int error_code)
	{
		if (error_code != 0)
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction(() => { drop.Web.SetRetryMode(true); UserHomeCallbackDone = true; });
			WebApiErrorDialogCommand.Instance.SetCloseAction(() => { drop.Web.SetRetryMode(true); UserHomeCallbackDone = true; });
			return;
		}
		m_user.PresentCount = response.presentCount;
		m_user.NoticeCount = response.noticeCount;
		m_user.FriendReceiveCount = response.friendReceiveCount;
		WebSetNoticeInfo(response.notices);
		// Stories are merged by id, while notices are replaced whole.
		WebModifyStoryInfo(response.stories);
		UserHomeCallbackOk = true;
		UserHomeCallbackDone = true;
	}
}
