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
		/// Severity converted to text.
		/// </summary>
		public string WarningLevel
		{
			get;
		}

		public ExceptionMessage(Exception baseException)
		{
		}

		public ExceptionMessage(Exception baseException, Insights.Severity warningLevel)
		{
		}

		public IDictionary GatheredData
		{
			get;
		}

		public IEnumerable<Log> Logs
		{
			get;
		}

		public IEnumerable<Assembly> Assemblies
		{
			get;
		}
	}
}
