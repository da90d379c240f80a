using System;
using System.Collections.Generic;
using System.Text.Json;

namespace IXTADOR.IxneLio.Shared.Business2.UserData
{
	/// <summary>
	/// A player's ranking and top-ten rows, each a JSON object with a title, a text and a menu key.
	/// </summary>
	public class GameStatsResult
	{
		public string ErrorText { get; set; }

		public Exception Error { get; set; }

		public List<JsonElement> RankingsList { get; set; }

		public List<JsonElement> TopTenCategories { get; set; }
	}

	public class GamesResult
	{
		public string ErrorText { get; set; }

		public Exception Error { get; set; }

		public List<string> Games { get; set; }
	}
}
