namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>What there is to share about a finished game.</summary>
	public class ShareGameInfo
	{
		public string Failure { get; set; }
		public string FileExtension { get; set; }
		public string FilePath { get; set; }
		public string Heading { get; set; }
		/// <summary>The text shared: the game's moves, or a sentence about it.</summary>
		public string Result { get; set; }
		public string mediaPath { get; set; }
		public ShareData ShareData { get; set; }
		public bool NewHighestDifficultyUnlocked { get; set; }
		public string MembershipMessage { get; set; }
		public string YoutubeThumbnail { get; set; }
	}

	/// <summary>The result of the activity played.</summary>
	public class ShareData
	{
		public int Code { get; set; }
		public int GameLevel { get; set; }
		/// <summary>A phrase key naming the activity.</summary>
		public string Description { get; set; }
		public int GameYear { get; set; }
		public int PercentCorrect { get; set; }
	}

	public class ShareGameResult
	{
		public bool IsSuccess { get; set; }
		public string URL { get; set; }
	}
}
