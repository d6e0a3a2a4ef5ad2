/*
 * Converts between DateTime values in local time and Unix seconds.
 */
using System;


namespace Dortatia
{
	/// <summary>
	/// 时间辅助工具类
	/// </summary>
	public static class DateTimeHelper
	{
		/// <summary>
		/// 将DateTime类型时间转换为Unix时间戳(秒)
		/// </summary>
		public static Int64 DateTimeToUnixTimestamp(DateTime dateTime)
		{
            // The epoch is shifted to local time and the input's Kind is not checked, so dateTime
            // is read as local time. The cast drops fractional seconds.
            TimeSpan ts = dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
			return (Int64)ts.TotalSeconds;
		}
		/// <summary>
		/// 将Unix时间戳(秒)转换为DateTime类型时间
		/// </summary>
		public static DateTime UnixTimestampToDateTime(Int64 timestamp)
		{
			DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			// The epoch has unspecified kind, which ToLocalTime treats as UTC, so the result is
			// local time.
			return dt.AddSeconds(timestamp).ToLocalTime();
		}
	}
}
