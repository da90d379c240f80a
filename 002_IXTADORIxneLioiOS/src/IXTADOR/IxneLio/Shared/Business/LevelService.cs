using System;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>The levels of offline play.</summary>
	public class LevelService
	{
		/// <summary>The saved level to go on with; none when no level has been played (0).</summary>
		public Task<LevelResult> GetLevel(nint level, bool isLogged)
		{
			var result = new LevelResult { ResultCode = ReturnCode.SUCCESS };
			if (level > 0)
				result.Levels.Add((int)level);
			return Task.FromResult(result);
		}
	}
}
