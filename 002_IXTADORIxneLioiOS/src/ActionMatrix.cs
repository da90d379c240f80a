using System;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The options of the settings table in the order of its rows, headings included.
	/// </summary>
	public enum ActionType
	{
		None = -1,
		SettingsHeading, Language, Sound, LegalMoves, LastMove, Tutorial,
		AccountHeading, Profile, Restore, Logout,
		SupportHeading, Feedback, ReportBug,
		AboutHeading, About, Terms, Privacy,
		TestHeading, ResetPurchases, ResetVideoDownloads, InvalidateAuthenticationToken,
	}

	/// <summary>
	/// Maps a row of a section of the settings table to its option: each section starts at its heading row;
	/// the Test section is there only in debug, and Terms and Privacy only with the legal text.
	/// </summary>
	public class ActionMatrix
	{
		readonly int[] headings;
		readonly int end, aboutHeading;
		readonly bool legalText;

		public ActionMatrix (int settingsHeading, int accountHeading, int supportHeading, int aboutHeading, int testHeading, bool debug, bool legalText)
		{
			headings = debug ? new[] { settingsHeading, accountHeading, supportHeading, aboutHeading, testHeading } : new[] { settingsHeading, accountHeading, supportHeading, aboutHeading };
			end = debug ? (int)ActionType.InvalidateAuthenticationToken + 1 : testHeading;
			this.aboutHeading = aboutHeading;
			this.legalText = legalText;
		}

		public int Sections => headings.Length;

		public int RowsInSection (int section) => (section + 1 < headings.Length ? headings[section + 1] : end) - headings[section] - (headings[section] == aboutHeading && !legalText ? 2 : 0);

		public ActionType this[nint row, nint section] => section < headings.Length && row < RowsInSection ((int)section) ? (ActionType)(headings[section] + (int)row) : ActionType.None;
	}
}
