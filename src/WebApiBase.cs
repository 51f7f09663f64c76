using UnityEngine;

/// <summary>
/// デバッグログイン (debug/user/login)
/// </summary>
public class WebApiBase : MonoBehaviour
{
	/// <summary>
	/// Logs in with a debug login id; on success the user id is kept and IsLogined is set.
	/// </summary>
	public void PushTest(string login_id)
	{
		net.WebAPI.DebugUserLogin((net.ResponseDebugUserLogin response, int error_code) =>
		{
			if (error_code != 0)
			{
				WebApiErrorDialogCommand.Instance.SetRetryAction(() => { drop.Web.SetRetryMode(true); PushTest(login_id); });
				return;
			}
			UserPrefs.Instance.User.LoginId = login_id;
			UserPrefs.Instance.User.UserId = response.userId.ToString();
			Logined.Instance.IsLogined = true;
		}, login_id);
	}
}
