namespace drop
{
	/// <summary>
	/// Values of ResponseBase.statusCode; NONE is success, as in AppErrorCode.SUCCESS.
	/// </summary>
	public enum NetErrorCode
	{
		NONE = 0,
	}
}
