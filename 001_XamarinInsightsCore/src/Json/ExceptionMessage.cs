/*
 * Wraps an exception and its severity for a crash report. GatheredData, Logs and Assemblies are
 * computed on every read, so they reflect the moment TinyJson serializes the message rather than
 * the moment it was built.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// This represents a captured exception that is going to be sent to the server
	/// </summary>
	internal class ExceptionMessage
	{
		public readonly Exception BaseException;
		private readonly Insights.Severity warningLevel;

		/// <summary>
		/// Serialized as the severity's name; the private field itself is not written.
		/// </summary>
		public string WarningLevel
		{
			get
			{
				return warningLevel.ToString();
			}
		}

		public ExceptionMessage(Exception baseException)
			: this(baseException, Insights.Severity.Warning)
		{
		}

		public ExceptionMessage(Exception baseException, Insights.Severity warningLevel)
		{
			BaseException = baseException;
			this.warningLevel = warningLevel;
		}

		public IDictionary GatheredData
		{
			get
			{
				// The processor is requested from the platform on each read.
				return Device.platformServices.GetExceptionProcessor().GatherExtraDataForException(BaseException);
			}
		}

		public IEnumerable<Log> Logs
		{
			get
			{
				return Device.platformServices.GetExceptionProcessor().GatherLogs();
			}
		}

		public IEnumerable<Assembly> Assemblies
		{
			get
			{
				return Device.platformServices.GetAssemblies();
			}
		}
	}
}
