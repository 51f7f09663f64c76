/// <summary>
/// The trusted clock: the server-following time of sspackage.DateTimeHelper, not the device's.
/// </summary>
public static class DateTimeNist
{
	public static System.DateTime Now
	{
		get { return sspackage.DateTimeHelper.JstNow(); }
	}
}
