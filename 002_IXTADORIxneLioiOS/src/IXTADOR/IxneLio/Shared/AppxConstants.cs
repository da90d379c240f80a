namespace IXTADOR.IxneLio.Shared
{
	/// <summary>The training plans' advice.</summary>
	public static class AppxConstants
	{
		public const string hashTag = " #IxneLio";
		public const string debugDevice = "iPhone Simulator";
		public const int AD_TRAINING_REPLAY = 100;
		public static readonly string[] training_algorythm_string = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" };
		public const string BC = "BC";
		public const string BC_plus = "BC_plus";
		public const int USA = 1;
	}

	public static class Sharing
	{
		public const string LearnFromLostGame = "Learn from a lost game";
	}

	public static class StringFormatting
	{
		/// <summary>Breaks in the advice texts: a line break, a sentence break and a new line.</summary>
		public static class Os
		{
			public const string lnB = "\n";
			public const string sN = "\n";
			public const string n = "\n";
		}
	}

	public static class NamesOf
	{
		public static class AppStore
		{
			public const string service = "game";
		}
	}
}
