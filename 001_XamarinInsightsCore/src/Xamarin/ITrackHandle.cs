/*
 * Public handle for a timed track; in TrackHandle, Start restarts the timing and Dispose sends the
 * result. ReportSeverity is marked obsolete as an error, so any use fails to compile.
 */
using System;
using System.Collections.Generic;

namespace Xamarin
{
	public interface ITrackHandle : IDisposable
	{
		void Start();
		void Stop();
		IDictionary<string, string> Data { get; }
	}

	[Obsolete("Use Xamarin.Insights.Severity instead", true)]
	public enum ReportSeverity
	{
		Warning = 0,
		Error = 1
	}
}
