using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chess;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The engine's suggestions for the position the user is to move in, from the latest search.
	/// </summary>
	public static class HintHandler
	{
		static int searchKey;
		static List<HintMove> hints = new List<HintMove>();

		/// <summary>Completed with the first suggestion of a search; a search started after that renews it.</summary>
		public static TaskCompletionSource<HintMove> ConsideringHint { get; set; }

		public static string OngoingChallengeId { get; set; } = "";

		public static bool HasData => hints.Count > 0;

		// Deepest depth first, best score first within a depth.
		static IEnumerable<HintMove> BestFirst => hints.OrderByDescending(h => h.Depth).ThenByDescending(h => h.Score);

		/// <summary>The best move at the deepest depth searched so far.</summary>
		public static HintMove BestHint => BestFirst.FirstOrDefault();

		internal static void Begin(int key)
		{
			searchKey = key;
			hints = new List<HintMove>();
			if (ConsideringHint != null && ConsideringHint.Task.IsCompleted)
				ConsideringHint = new TaskCompletionSource<HintMove>();
		}

		/// <summary>Takes the lines the engine has sent so far, unless they belong to an earlier search.</summary>
		internal static void Update(int key, List<HintMove> lines)
		{
			if (key != searchKey)
				return;
			hints = lines;
			ConsideringHint?.TrySetResult(BestHint);
		}

		/// <summary>Scores of the two best suggested moves that are legal in position, best first.</summary>
		public static float[] GetMainMoveHintScores(ChessPosition position)
		{
			var scores = BestFirst.Where(h => position.IsLegal(h.Move) != 0).Select(h => (float)h.Score).Take(2).ToList();
			while (scores.Count < 2)
				scores.Add(float.MinValue);
			return scores.ToArray();
		}
	}
}
