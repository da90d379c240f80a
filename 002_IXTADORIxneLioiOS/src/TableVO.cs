/*
 * Holds a stored-value key and a list of sections; Groups copies the sections into a new array on
 * each read.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXTADOR.IxneLio.iOS
{
	public class TableVO
	{
		public string StoredValueKey;
		public List<TableSectionVO> Sections;

		public TableSectionVO[] Groups => Sections.ToArray ();
	}
}
