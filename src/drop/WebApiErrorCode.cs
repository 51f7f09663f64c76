namespace drop
{
	/// <summary>
	/// WebAPIエラーコード
	/// </summary>
	public class WebApiErrorCode : SystemErrorCode
	{
		/// <summary>
		/// Upper bound for the codes in this class; the codes defined here are 0 to 2.
		/// </summary>
		public const int CODE_MAX = 999;

		/// <summary>
		/// 成功
		/// </summary>
		public const int SUCCESS = 0;
		/// <summary>
		/// その他ｴﾗｰ
		/// </summary>
		public const int FAITAL = 1;
		/// <summary>
		/// アセットのロードに失敗
		/// </summary>
		public const int ASSET_LOAD = 2;
	}
}
