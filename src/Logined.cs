/// <summary>
/// ログイン状態
/// </summary>
public class Logined
{
	private static Logined s_inst = null;

	/// <summary>Instance</summary>
	public static Logined Instance
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = new Logined();
			}
			return s_inst;
		}
	}

	/// <summary>
	/// Set by the login; false means the screens run on their offline debug data.
	/// </summary>
	public bool IsLogined = false;
}
