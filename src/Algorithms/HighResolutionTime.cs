/*
 * Measures elapsed seconds with the Windows performance counter: the static constructor reads the
 * counter frequency once, Start records the current count, and GetTime divides the ticks counted
 * since then by that frequency.
 */
using System.Runtime.InteropServices;

namespace Algorithms
{
	public static class HighResolutionTime
	{
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long perfcount);

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long freq);

		private static long mStartCounter;
		private static long mFrequency;

		static HighResolutionTime()
		{
			HighResolutionTime.QueryPerformanceFrequency(out mFrequency);
		}

		public static void Start()
		{
			HighResolutionTime.QueryPerformanceCounter(out mStartCounter);
		}

		public static double GetTime()
		{
			long counter;
			long elapsed;

			HighResolutionTime.QueryPerformanceCounter(out counter);

			elapsed = counter - mStartCounter;
			// Example: 2,500,000 ticks at a frequency of 10,000,000 per second gives 0.25 seconds.
			return elapsed / (double)mFrequency;
		}
	}
}
