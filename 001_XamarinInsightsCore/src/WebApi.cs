using System;
using System.Collections.Generic;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Builds envelopes and queues them into the current journal under journalLock.
	/// </summary>
	internal class WebApi
	{
		public string LinkedIdentity;

		private readonly string apiKey;
		/// <summary>
		/// Volatile makes reads fresh, but increments on it are not atomic.
		/// </summary>
		private volatile int queuedBlobs;
		private Journal journal;
		private readonly object journalLock = new object();

		internal string JournalName
		{
			get
			{
				// Returns null when there is no open journal.
				return journal != null ? journal.JournalName : null;
			}
		}

		public WebApi(string ApiKey)
		{
		}

		public void AddBlobsToCache(IEnumerable<ApiBlob> blobs)
		{
		}

		public void SubmitDeviceInfo(DeviceInfo deviceInfo)
		{
		}

		/// <summary>
		/// Source defaults to an empty string.
		/// </summary>
		public void SubmitException(Exception exception, Insights.Severity warningLevel, string Source = "")
		{
		}

		public void SubmitCrashBlob(byte[] blob, string type)
		{
		}

		public void SubmitIdentifyInformation(string uid, string key, string value)
		{
		}

		public void SubmitIdentifyInformation(string uid, IDictionary<string, string> data)
		{
		}

		public void SubmitTrackInformation(string trackIdentifier, IDictionary<string, string> trackTable)
		{
		}

		private void CloseJournal()
		{
		}
	}

	/// <summary>
	/// Thrown when a post fails; Response holds the server reply.
	/// </summary>
	internal class WebPostFailed : Exception
	{
		public readonly string Response;

		public WebPostFailed(string response)
		{
		}
	}

	/// <summary>
	/// Wraps the cause of a failed journal flush.
	/// </summary>
	internal class JournalDidNotFlush : Exception
	{
		public JournalDidNotFlush(string message, Exception exception)
		{
		}
	}
}
