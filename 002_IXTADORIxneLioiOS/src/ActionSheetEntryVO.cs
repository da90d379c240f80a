/*
 * Holds a title, an icon file name and an Action; outside code can set each of them, but only the
 * class itself can read them.
 */
using System;

namespace IXTADOR.IxneLio.iOS
{
	public class ActionSheetEntryVO
	{
		public string Title{
			private get;
			set;
		}

		public string IconFilename{
			private get;
			set;
		}

		public Action Action{
			private get;
			set;
		}
	}
}
