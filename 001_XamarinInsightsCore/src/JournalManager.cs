/*
 * Recognises journal file names, parses them into their parts, and picks out the journals of one
 * api key in the order they should be sent; deletion goes through the platform.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;
using Xamarin.InsightsCore.Resources;

namespace Xamarin.InsightsCore
{
	internal class JournalFilenameMangler
	{
		public string ApiKey;
		public string JournalName;
		public int Timestamp;
		public string UniqueKey;
	}

	internal static class JournalManager
	{
		/// <summary>
		/// Anchored, so only whole file names match Strings.JournalFilenameMatch.
		/// </summary>
		private static readonly Regex journalFilename = new Regex("^" + Strings.JournalFilenameMatch + "$");

		public static void DeleteJournal(string journalFilename)
		{
			Device.platformServices.DeleteFile(journalFilename);
		}

		public static JournalFilenameMangler ParseJournalFilename(string filename)
		{
			var match = journalFilename.Match(filename);
			int timestamp;
			// A name that matches but whose timestamp does not fit in an int throws as well.
			if (!match.Success || !int.TryParse(match.Groups["timestamp"].Value, out timestamp))
				throw new JournalFilenameIsNotValid(filename);
			return new JournalFilenameMangler
			{
				ApiKey = match.Groups["apikey"].Value,
				JournalName = filename,
				Timestamp = timestamp,
				UniqueKey = match.Groups["uniquekey"].Value
			};
		}

		/// <summary>
		/// The journals of this api key among the file names, oldest first; other files are skipped.
		/// </summary>
		public static IEnumerable<JournalFilenameMangler> QueuedJournals(IEnumerable<string> filenames, string apiKey)
		{
			// Deferred, so nothing is parsed until it is enumerated; journals sharing a timestamp
			// are ordered by their full name.
			return filenames.Where(f => journalFilename.IsMatch(f)).Select(ParseJournalFilename)
				.Where(j => j.ApiKey == apiKey).OrderBy(j => j.Timestamp).ThenBy(j => j.JournalName);
		}
	}
}
