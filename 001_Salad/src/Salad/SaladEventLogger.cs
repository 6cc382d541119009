using Android.Util;

namespace Salad
{
	/// <summary>
	/// Writes events to the device log; errors at the error level.
	/// </summary>
	public static class SaladEventLogger
	{
		// Writing to the log does not block, so both calls write at once.
		public static void LogAsync(string tag, string message, bool isError)
		{
			LogBlocking(tag, message, isError);
		}

		public static void LogBlocking(string tag, string message, bool isError)
		{
			if (isError)
			{
				Log.Error(tag, message);
			}
			else
			{
				Log.Info(tag, message);
			}
		}
	}
}
