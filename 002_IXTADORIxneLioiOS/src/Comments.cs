using System.Collections.Generic;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// What the computer says now and then during a game.
	/// </summary>
	public static class Comments
	{
		public static readonly List<string> ComputerAheadComments = new List<string> {
			"I like my position.",
			"Careful now, I am ahead.",
		};

		public static readonly List<string> ComputerBehindComments = new List<string> {
			"You are playing well!",
			"Hmm, I need to think harder.",
		};
	}
}
