/*
 * Entry point for outgoing data. Each Submit method wraps its payload in an Envelope subclass,
 * pairs it with an endpoint name as an ApiBlob, and appends it to the current journal, which is
 * written to disk at once. This class only fills journals and closes full ones. Once an identity
 * is submitted, LinkedIdentity is stamped on every later envelope.
 */
using System;
using System.Collections.Generic;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal class WebApi
	{
		public string LinkedIdentity;

		private readonly string apiKey;
		/// <summary>
		/// Counts the blobs in the open journal and is reset when that journal closes.
		/// </summary>
		private volatile int queuedBlobs;
		private Journal journal;
		private readonly object journalLock = new object();

		internal string JournalName
		{
			get
			{
				return journal != null ? journal.JournalName : null;
			}
		}

		public WebApi(string ApiKey)
		{
			apiKey = ApiKey;
		}

		/// <summary>
		/// Queues the blobs in the open journal, opening one if needed, and writes it to disk. A
		/// journal that reaches Numbers.MaxJournalSize is closed, so the next blob starts a new one.
		/// </summary>
		public void AddBlobsToCache(IEnumerable<ApiBlob> blobs)
		{
			lock (journalLock)
			{
				// A journal is opened lazily, so no file exists until the first blob arrives.
				if (journal == null)
					journal = new Journal(apiKey);
				foreach (var blob in blobs)
				{
					journal.Enqueue(blob);
					queuedBlobs++;
				}
				// Written after each batch, so the batch reaches storage before the call returns.
				journal.WriteToDisk();
				// Blobs estimated at 1069 bytes each reach 262,974 after the 246th, which passes
				// the 262,144 limit and closes the journal.
				if (journal.ApproximateJournalSizeInBytes >= Numbers.MaxJournalSize)
					CloseJournal();
			}
		}

		public void SubmitDeviceInfo(DeviceInfo deviceInfo)
		{
			AddBlobsToCache(new[] { new ApiBlob(Api.Device, deviceInfo) });
		}

		public void SubmitException(Exception exception, Insights.Severity warningLevel, string Source = "")
		{
			// App and device state are sampled at the moment the exception is submitted.
			var rawException = new RawException(LinkedIdentity)
			{
				RawStackTrace = new ExceptionMessage(exception, warningLevel),
				AppState = Device.platformServices.GetAppState(),
				DeviceState = Device.platformServices.GetDeviceState(),
				Source = Source
			};
			AddBlobsToCache(new[] { new ApiBlob(Api.Crash, rawException) });
		}

		public void SubmitCrashBlob(byte[] blob, string type)
		{
			AddBlobsToCache(new[] { new ApiBlob(Api.CrashBlob, new CrashBlob(LinkedIdentity) { Blob = blob, BlobType = type }) });
		}

		public void SubmitIdentifyInformation(string uid, string key, string value)
		{
			SubmitIdentifyInformation(uid, new Dictionary<string, string> { { key, value } });
		}

		public void SubmitIdentifyInformation(string uid, IDictionary<string, string> data)
		{
			// Set first, so every later envelope carries the new uid.
			LinkedIdentity = uid;
			AddBlobsToCache(new[] { new ApiBlob(Api.Identity, new Identity(uid) { Identifier = uid, Traits = data }) });
		}

		public void SubmitTrackInformation(string trackIdentifier, IDictionary<string, string> trackTable)
		{
			AddBlobsToCache(new[] { new ApiBlob(Api.Track, new Track(LinkedIdentity) { TrackId = trackIdentifier, Properties = trackTable }) });
		}

		internal void CloseJournal()
		{
			lock (journalLock)
			{
				if (journal == null)
					return;
				// Close writes only pending changes, so right after AddBlobsToCache this just
				// drops the reference, and the next blob opens a new file.
				journal.Close();
				journal = null;
				queuedBlobs = 0;
			}
		}
	}

	internal class WebPostFailed : Exception
	{
		public readonly string Response;

		public WebPostFailed(string response)
			: base(response)
		{
			Response = response;
		}
	}

	internal class JournalDidNotFlush : Exception
	{
		public JournalDidNotFlush(string message, Exception exception)
			: base(message, exception)
		{
		}
	}
}
