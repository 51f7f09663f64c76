using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// WebAPIエラーダイアログのボタン処理
/// </summary>
public class WebApiErrorDialogCommand
{
	private static WebApiErrorDialogCommand s_inst = null;

	private System.Action m_retry_action = null;
	private System.Action m_close_action = null;
	private System.Action m_title_action = null;

	/// <summary>Instance</summary>
	public static WebApiErrorDialogCommand Instance
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = new WebApiErrorDialogCommand();
			}
			return s_inst;
		}
	}

	/// <summary>
	/// The actions are set by the failed request's callback, after the dialog has opened, and hold
	/// for the next press only.
	/// </summary>
	public void SetRetryAction(System.Action action)
	{
		m_retry_action = action;
	}

	public void SetCloseAction(System.Action action)
	{
		m_close_action = action;
	}

	public void SetTitleAction(System.Action action)
	{
		m_title_action = action;
	}

	/// <summary>
	/// CommonDialog のボタン通知。RETRY はリトライ、GO_TITLE と OK はタイトル、それ以外は閉じる
	/// </summary>
	public void ButtonAction(CommonDialog.ButtonId id)
	{
		// Cleared before running, so an action that fails again can set the next ones.
		System.Action retry = m_retry_action;
		System.Action close = m_close_action;
		System.Action title = m_title_action;
		m_retry_action = null;
		m_close_action = null;
		m_title_action = null;

		switch (id)
		{
			case CommonDialog.ButtonId.RETRY:
				if (retry != null) retry();
				break;
			case CommonDialog.ButtonId.GO_TITLE:
			case CommonDialog.ButtonId.OK:
				if (title != null) title();
				else GoTitle();
				break;
			default:
				if (close != null) close();
				break;
		}
	}

	/// <summary>
	/// Back to CoLogo, which logs in and reads the master data again before the title.
	/// </summary>
	private void GoTitle()
	{
		ss_SceneManager scene_mana = Object.FindObjectOfType<ss_SceneManager>();
		if (scene_mana) scene_mana.LoadSceneRoot("CoLogo");
		else SceneManager.LoadScene("CoLogo");
	}
}
