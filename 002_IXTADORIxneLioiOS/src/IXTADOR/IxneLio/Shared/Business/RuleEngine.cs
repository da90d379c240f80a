using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business
{
	public class RulesInfo
	{
		public bool FastRegister { get; set; }

		public bool GetTracking { get; set; }

		public bool CheckHighscore { get; set; }

		public int HighscoreListSize { get; set; }
	}

	/// <summary>
	/// The rules the server sets for the app, asked for on first use.
	/// </summary>
	public class RuleEngine
	{
		public static RuleEngine Instance { get; } = new RuleEngine ();

		RulesInfo rulesInfo;

		public RulesInfo RulesInfo => rulesInfo ?? (rulesInfo = Task.Run (() => ServerClient.GetAsync<RulesInfo> ("rules")).Result);
	}
}
