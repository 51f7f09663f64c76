using System;
using System.Globalization;

namespace sspackage
{
	/// <summary>
	/// Times in Japan Standard Time (UTC+9). Unix times are seconds since 1970-01-01 UTC. Once a server
	/// time is registered, JstNow follows the server's clock instead of the device's.
	/// </summary>
	public static class DateTimeHelper
	{
		private static readonly DateTime	UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
		private static readonly TimeSpan	JST_OFFSET = TimeSpan.FromHours(9);

		private static TimeSpan s_server_diff = TimeSpan.Zero;

		public static void RegisterServerTime(long unixtime)
		{
			s_server_diff = UNIX_EPOCH.AddSeconds(unixtime) - DateTime.UtcNow;
		}

		public static DateTime JstNow()
		{
			return new DateTime((DateTime.UtcNow + s_server_diff + JST_OFFSET).Ticks, DateTimeKind.Unspecified);
		}

		public static DateTime FromUnixtime(long unixtime)
		{
			return UNIX_EPOCH.AddSeconds(unixtime) + JST_OFFSET;
		}

		public static long GetUnixtime(DateTime jst)
		{
			return (long)Math.Floor((jst - JST_OFFSET - UNIX_EPOCH).TotalSeconds);
		}

		/// <summary>A date written in JST, e.g. "2016-04-01 12:00:00" or "2016/04/01 12:00:00"; an unset one (the offline
		/// sample event has no dates) gives DateTime.MinValue.</summary>
		public static DateTime ConvertStringDate(string date)
		{
			DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
			return result;
		}

		public static long ConvertStringDateToUnixtime(string date)
		{
			return GetUnixtime(ConvertStringDate(date));
		}

		/// <summary>Time passed from unixtime until now.</summary>
		public static TimeSpan GetDiffTime(long unixtime)
		{
			return JstNow() - FromUnixtime(unixtime);
		}

		/// <summary>start is in the range, end is not.</summary>
		public static bool IsInRange(DateTime now, DateTime start, DateTime end)
		{
			return start <= now && now < end;
		}
	}
}
