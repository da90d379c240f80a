/*
 * Default IExceptionProcessor: the stack trace is the exception's ToString text, extra data is the
 * exception's own Data dictionary, and logs are the platform's system log as one entry. A null
 * exception gives null for both of the first two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Default exception processor.
	/// </summary>
	internal class DefaultExceptionProcessor : IExceptionProcessor
	{
		public DefaultExceptionProcessor()
		{
		}

		public string GetStackTrace(Exception exception)
		{
			return exception?.ToString();
		}

		public IDictionary GatherExtraDataForException(Exception exception)
		{
			return exception?.Data;
		}

		/// <summary>
		/// The system log, when there is one.
		/// </summary>
		public IEnumerable<Log> GatherLogs()
		{
			var logs = Device.platformServices.SystemLogs();
			// An empty or null system log gives no entries; otherwise one non-binary Log named
			// "system", stamped with the current time.
			return string.IsNullOrEmpty(logs) ? new Log[0] : new[] { new Log("system", Device.platformServices.GetMilliSecondsSinceEpoch(), logs, false) };
		}
	}
}
