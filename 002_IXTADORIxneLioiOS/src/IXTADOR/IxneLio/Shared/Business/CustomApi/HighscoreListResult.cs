using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// A highscore list from the server, best first.
	/// </summary>
	public class HighscoreListResult : List<HighscoreOverallUser>
	{
	}
}
