/*
 * Reports errors to Xamarin Insights by wrapping the message, and any inner exception, in a new
 * Exception. Only the overload that takes a LogSecurity reports at Error severity. The others
 * report at Warning.
 */
using System;
using Xamarin;

namespace IXTADOR.IxneLio.iOS
{
	public static class InsightsLogHandler
	{
		public static void WriteErrorToInsights (string message)
		{
			Insights.Report (new Exception (message), Insights.Severity.Warning);
		}

		/// <summary>
		/// The original exception becomes InnerException, so its stack trace travels with the
		/// report.
		/// </summary>
		public static void WriteErrorToInsights (string message, Exception exception)
		{
			Insights.Report (new Exception (message, exception), Insights.Severity.Warning);
		}

		public static void WriteErrorToInsights (string message, Exception exception, LogSecurity security)
		{
			Insights.Report (new Exception (message, exception), Insights.Severity.Error);
		}
	}

	/// <summary>
	/// Has a single member, Extended (0).
	/// </summary>
	public enum LogSecurity
	{
		Extended
	}
}
