/*
 * A table section with a title, plus key and value lists readable only inside the class; Rows
 * copies TableRowVOs into a new array on each read.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXTADOR.IxneLio.iOS
{
	public class TableSectionVO
	{
		public string SectionTitle {
			private get;
			set;
		}

		public List<string> Keys {
			private get;
			set;
		}

		public List<string> Values {
			private get;
			set;
		}

		public List<TableRowVO> TableRowVOs { get; set; }

		public TableRowVO[] Rows => TableRowVOs.ToArray ();
	}
}
