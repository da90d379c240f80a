using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;
using Xamarin.InsightsCore.Resources;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Parsed parts of a journal file name, mirroring the groups in Strings.JournalFilenameMatch.
	/// </summary>
	internal class JournalFilenameMangler
	{
		public string ApiKey;
		public string JournalName;
		public int Timestamp;
		public string UniqueKey;
	}

	internal static class JournalManager
	{
		public static void DeleteJournal(string journalFilename)
		{
		}
	}
}
