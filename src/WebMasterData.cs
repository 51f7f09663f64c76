/*
 * Keeps one copy of the master tables from master/get_list, fetched from the server or restored
 * from the JSON cached in PlayerPrefs, and looks rows up by id. A successful fetch replaces the
 * tables, marks them received, notifies PazzleSkill and rewrites the cache; the caller's callback
 * runs with the error code either way. Item, card and banner lookups return an empty string until
 * data has been received.
 */
using UnityEngine;
using net;

/// <summary>
/// マスターデータ (master/get_list) の保持
/// </summary>
public class WebMasterData
{
	private const string PREFS_KEY = "master.list";

	private static WebMasterData s_inst = null;

	private ResponseMasterGetList m_master = new ResponseMasterGetList();
	private bool m_recv = false;
	/// <summary>
	/// Held from request to reply; a second request sent before the reply replaces it, so only the
	/// latest caller is told.
	/// </summary>
	private drop.onComplete m_callback = null;

	/// <summary>Instance</summary>
	public static WebMasterData Instance
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = new WebMasterData();
			}
			return s_inst;
		}
	}

	/// <summary>
	/// Never null: before anything is received every table list is null.
	/// </summary>
	public ResponseMasterGetList Master
	{
		get { return m_master; }
	}

	/// <summary>IsRecv</summary>
	public bool IsRecv
	{
		get { return m_recv; }
	}

	//-------------------------------------

	/// <summary>
	/// マスターデータ取得。callback が null の時は端末に保存したデータを使う
	/// </summary>
	public void RequestGetList(drop.onComplete callback)
	{
		if (callback == null)
		{
			// Cache path: no callback runs, and when nothing is cached IsRecv keeps its earlier
			// value.
			string json = PlayerPrefs.GetString(PREFS_KEY, string.Empty);
			if (!string.IsNullOrEmpty(json))
			{
				m_master = JsonUtility.FromJson<ResponseMasterGetList>(json);
				m_recv = true;
				PazzleSkill.Instance.RecvMaster();
			}
			return;
		}
		m_callback = callback;
		WebAPI.MasterGetList(MasterGetListCallback);
	}

	private void MasterGetListCallback(ResponseMasterGetList response, int error_code)
	{
		if (error_code == 0)
		{
			m_master = response;
			m_recv = true;
			PazzleSkill.Instance.RecvMaster();
			PlayerPrefs.SetString(PREFS_KEY, JsonUtility.ToJson(response));
			PlayerPrefs.Save();
		}
		// Also called on failure with the nonzero code, while m_master keeps the tables it had.
		m_callback(error_code);
	}

	/// <summary>
	/// 受信済みを解除する。次の RequestGetList で取り直す
	/// </summary>
	public void ClearRecv()
	{
		// Only the flag changes: the tables stay, and GetMessage, which does not check the flag,
		// still reads them.
		m_recv = false;
	}

	//-------------------------------------

	/// <summary>
	/// Rows with data_type 0 are switched off.
	/// </summary>
	public static bool CheckDataType(int data_type)
	{
		return data_type != 0;
	}

	/// <summary>
	/// 番号からメッセージを取得 (146 は msg_lb_0146)
	/// </summary>
	public string GetMessage(int no)
	{
		// "0000" pads to at least four digits: 7 gives msg_lb_0007, and 12345 gives msg_lb_12345.
		return GetMessage("msg_lb_" + no.ToString("0000"));
	}

	/// <summary>
	/// An id missing from masterMessage gives an empty string.
	/// </summary>
	public string GetMessage(string id)
	{
		MasterMessage msg = (m_master.masterMessage != null) ? m_master.masterMessage.Find(dt => dt.id == id) : null;
		return (msg != null) ? msg.message : string.Empty;
	}

	public string GetItemName(string item_id)
	{
		MasterItem item = FindItem(item_id);
		return (item != null) ? item.name : string.Empty;
	}

	public string GetItemPath(string item_id)
	{
		MasterItem item = FindItem(item_id);
		return (item != null) ? item.image_path : string.Empty;
	}

	public string GetCardName(string card_id)
	{
		MasterCard card = m_recv ? m_master.masterCard.Find(dt => dt.id == card_id) : null;
		return (card != null) ? card.name : string.Empty;
	}

	public string GetBannerImagePath(string banner_id)
	{
		MasterBanner banner = m_recv ? m_master.masterBanner.Find(dt => dt.id == banner_id) : null;
		return (banner != null) ? banner.image_path : string.Empty;
	}

	private MasterItem FindItem(string item_id)
	{
		return m_recv ? m_master.masterItem.Find(dt => dt.id == item_id) : null;
	}
}
