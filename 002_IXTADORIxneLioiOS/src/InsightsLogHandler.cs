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
	}
}
