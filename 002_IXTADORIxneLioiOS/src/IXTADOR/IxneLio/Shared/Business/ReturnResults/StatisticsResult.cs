using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	/// <summary>
	/// A player's statistics, or the server's reason (ErrorText) for giving none.
	/// </summary>
	public class StatisticsResult
	{
		public Statistics Statistics { get; set; }

		public string ErrorText { get; set; }
	}

	public class Statistics
	{
		public string Name { get; set; }

		public int Points { get; set; }

		public int Played { get; set; }

		public int Wins { get; set; }

		public int Ties { get; set; }

		public int Losses { get; set; }

		public int Rating { get; set; }

		public List<StatisticsEvent> Events { get; set; }
	}

	/// <summary>
	/// An event or challenge (Kind) the player played in, with the points and place there.
	/// </summary>
	public class StatisticsEvent
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public string Kind { get; set; }

		public bool Archived { get; set; }

		public int Points { get; set; }

		public int Rank { get; set; }
	}
}
