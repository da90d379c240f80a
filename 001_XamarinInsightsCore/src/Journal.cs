/*
 * A journal is a queue of ApiBlobs held in memory and mirrored to one file named from its
 * timestamp, api key and a unique key. Enqueue and Clear update a running size estimate and mark
 * the queue changed under queueLock. WriteToDisk serializes the whole queue with TinyJson and
 * overwrites the file only when something changed, then raises SavedJournal. WebApi fills one
 * journal at a time and closes it once the estimate reaches the size limit.
 */
using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using Xamarin.InsightsCore.Resources;
using ApiBlobPair = System.Collections.Generic.KeyValuePair<string, System.Func<Xamarin.InsightsCore.ApiBlob, bool>>;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// This class represents a single journal entry that contains multiple ApiBlobs.  
	/// </summary>
	internal sealed class Journal : Queue<ApiBlob>
	{
		public delegate void SavedEventHandler(object sender);

		public string JournalName;
		private volatile bool dirty;
		private readonly object queueLock = new object();

		internal int lastJournalSaveTime;
		internal int lastUpdateTime;
		internal int approximateJournalSizeCache;

		private SavedEventHandler journalEvents;
		private bool changeSinceLastWrite;
		public int Timestamp;

		public Journal()
		{
		}

		public Journal(string apikey)
		{
			// Timestamp is in seconds since the epoch, and the unique key is a fresh GUID.
			SetJournalName((int)(Device.platformServices.GetMilliSecondsSinceEpoch() / 1000), apikey);
		}

		public Journal(string apikey, string journalName, int timestamp, string uniqueKey)
		{
			SetJournalName(timestamp, apikey, uniqueKey);
			// A given name replaces the generated one, but Timestamp still comes from the
			// argument.
			JournalName = journalName ?? JournalName;
		}

		internal void SetJournalName(int timestamp, string apiKey, string uniqueKey = null)
		{
			Timestamp = timestamp;
			// For timestamp 1500, key "abc" and unique key "f00" this gives
			// XamarinInsightsJournalv2-1500-abc-f00.json, which JournalManager can parse back as
			// long as the key is alphanumeric.
			JournalName = string.Format(Strings.JournalFilename, timestamp, apiKey, uniqueKey ?? Guid.NewGuid().ToString("N"));
		}

		public string JsonRepresentation
		{
			get
			{
				// Locked so the snapshot is not taken while another thread enqueues; WriteToDisk
				// calls this while already holding the same lock, which Monitor allows.
				lock (queueLock)
				{
					return TinyJson.ToJson(ToArray());
				}
			}
		}

		public int ApproximateJournalSizeInBytes
		{
			get
			{
				return approximateJournalSizeCache;
			}
		}

		public event SavedEventHandler SavedJournal
		{
			add { journalEvents += value; }
			remove { journalEvents -= value; }
		}

		private void OnSavedJournal()
		{
			journalEvents?.Invoke(this);
		}
			
		internal void WriteToDisk()
		{
			lock (queueLock)
			{
				if (!changeSinceLastWrite)
					return;
				IOWriter.WriteDiskImage(JournalName, JsonRepresentation);
				changeSinceLastWrite = false;
				lastJournalSaveTime = (int)(Device.platformServices.GetMilliSecondsSinceEpoch() / 1000);
			}
			// Raised outside the lock, and only after an actual write.
			OnSavedJournal();
		}

		internal void DeleteFile()
		{
			JournalManager.DeleteJournal(JournalName);
		}

		internal new void Enqueue(ApiBlob blob)
		{
			blob.LazyCacheDataString();
			lock (queueLock)
			{
				base.Enqueue(blob);
				// An estimate only: characters of data and endpoint plus 64 per blob, so a
				// 1000-character blob for "track" adds 1069.
				approximateJournalSizeCache += blob.DataString.Length + blob.Endpoint.Length + 64;
				// Seconds, taken from the blob's millisecond timestamp.
				lastUpdateTime = (int)(blob.Timestamp / 1000);
				changeSinceLastWrite = true;
			}
		}

		public new void Clear()
		{
			lock (queueLock)
			{
				base.Clear();
				approximateJournalSizeCache = 0;
				// Marks the change so the next WriteToDisk writes out the now-empty queue.
				changeSinceLastWrite = true;
			}
		}

		public void Close()
		{
			// Writes any pending change; it neither deletes the file nor empties the queue.
			WriteToDisk();
		}
	}

	internal class JournalFilenameIsNotValid : Exception
	{
		private readonly string filename;
		public JournalFilenameIsNotValid(string filename)
		{
			this.filename = filename;
		}

		public override string Message
		{
			get
			{
				return "Not a journal file name: " + filename;
			}
		}
	}
}
