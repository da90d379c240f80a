using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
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
		/// <summary>
		/// Cached size estimate, used to decide when the journal reaches Numbers.MaxJournalSize.
		/// </summary>
		internal int approximateJournalSizeCache;

		private SavedEventHandler journalEvents;
		private bool changeSinceLastWrite;
		public int Timestamp;

		public Journal()
		{
		}

		public Journal(string apikey)
		{
		}

		/// <summary>
		/// The timestamp, api key and unique key are the parts of the file name in
		/// Strings.JournalFilename.
		/// </summary>
		public Journal(string apikey, string journalName, int timestamp, string uniqueKey)
		{
		}

		/// <summary>
		/// Builds JournalName from Strings.JournalFilename. The api key and the unique key must be
		/// alphanumeric, or JournalFilenameMatch will not recognise the file.
		/// </summary>
		internal void SetJournalName(int timestamp, string apiKey, string uniqueKey = null)
		{
		}

		public string JsonRepresentation
		{
			get;
		}

		public int ApproximateJournalSizeInBytes
		{
			get;
		}

		public event SavedEventHandler SavedJournal
		{
			add {}
			remove {}
		}

		private void OnSavedJournal()
		{
		}
			
		internal void WriteToDisk()
		{
		}

		internal void DeleteFile()
		{
		}

		/// <summary>
		/// Hides Queue.Enqueue with new, so the override only applies when the call goes through a
		/// Journal-typed reference; calls through a Queue&lt;ApiBlob&gt; reference bypass it.
		/// </summary>
		internal new void Enqueue(ApiBlob blob)
		{
		}

		/// <summary>
		/// Also hidden with new; Clear through a Queue reference bypasses it.
		/// </summary>
		public new void Clear()
		{
		}

		public void Close()
		{
		}
	}

	/// <summary>
	/// Thrown for a journal file name that does not fit the expected pattern.
	/// </summary>
	internal class JournalFilenameIsNotValid : Exception
	{
		private readonly string filename;
		public JournalFilenameIsNotValid(string filename)
		{
		}

		public override string Message
		{
			get;
		}
	}
}
