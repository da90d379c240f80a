/*
 * IStopwatch over System.Diagnostics.Stopwatch; TrackHandle falls back to it when no platform
 * services are set.
 */
using System.Diagnostics;

namespace Xamarin.InsightsCore
{
	internal class PlatformStopWatch : IStopwatch
	{
		private readonly Stopwatch stopwatch;

		public PlatformStopWatch()
		{
			stopwatch = new Stopwatch();
		}

		public void Start()
		{
			stopwatch.Start();
		}

		public void Stop()
		{
			stopwatch.Stop();
		}

		public void Restart()
		{
			// Resets the elapsed time to zero and starts timing again.
			stopwatch.Restart();
		}

		public long ElapsedMilliseconds
		{
			get
			{
				return stopwatch.ElapsedMilliseconds;
			}
		}
	}
}
