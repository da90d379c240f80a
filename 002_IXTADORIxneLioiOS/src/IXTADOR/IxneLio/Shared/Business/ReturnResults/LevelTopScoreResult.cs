using System.Collections.Generic;
using System.Reflection;
using IXTADOR.IxneLio.Shared.Business.CustomApi;

namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	/// <summary>
	/// The server's answer to the level highscores: OK with the list under "data2", or a refusal.
	/// </summary>
	public class LevelTopScoreResult
	{
		public ResultCode Result { get; set; }

		public List<HighscoreLevelTopScore> Data2 { get; set; }

		/// <summary>
		/// The part of the answer under the given name.
		/// </summary>
		public object Invoke (string name) => GetType ().GetProperty (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase)?.GetValue (this);
	}
}
