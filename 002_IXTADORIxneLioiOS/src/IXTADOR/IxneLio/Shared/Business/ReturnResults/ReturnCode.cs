/*
 * Result codes for service replies. ServiceResult carries one, and an unset ResultCode reads
 * SUCCESS, the first member. LevelResult adds a list of level numbers, empty by default.
 */
using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	public enum ReturnCode
	{
		SUCCESS,
		FAILURE,
		NOT_DESERVE_BLUR_CHECK
	}

	public class ServiceResult
	{
		public ReturnCode ResultCode { get; set; }
	}

	public class LevelResult : ServiceResult
	{
		public List<int> Levels { get; set; } = new List<int>();
	}
}
