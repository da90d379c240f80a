/*
 * Holds an in-memory list of TrophyVO items, empty until filled.
 */
using System.Collections.Generic;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.Business
{
	public class CacheHandler
	{
		public List<TrophyVO> Trophies = new List<TrophyVO> ();
	}
}
