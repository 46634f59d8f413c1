using System;
using System.Text;

/// <summary>
/// Java's System.currentTimeMillis().
/// </summary>
public static class DateTimeHelperClass
{
	public static long CurrentUnixTimeMillis()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}
}

/// <summary>
/// Java's new String(byte[]), decoding UTF-8.
/// </summary>
public static class StringHelperClass
{
	public static string NewString(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes);
	}
}
