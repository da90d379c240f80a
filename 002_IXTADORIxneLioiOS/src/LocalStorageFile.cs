using System.Collections.Generic;

namespace IXTADOR.IxneLio.iOS
{
	public class LocalStorageFile
	{
		public List<LocalEvent> Events = new List<LocalEvent> ();
	}
}
