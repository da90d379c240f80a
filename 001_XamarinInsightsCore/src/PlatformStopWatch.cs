using System.Diagnostics;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// IStopwatch backed by System.Diagnostics.Stopwatch.
	/// </summary>
	internal class PlatformStopWatch : IStopwatch
	{
		private readonly Stopwatch stopwatch;

		public PlatformStopWatch()
		{
		}

		public void Start()
		{
		}

		public void Stop()
		{
		}

		public void Restart()
		{
		}

		public long ElapsedMilliseconds
		{
			get;
		}
	}
}
