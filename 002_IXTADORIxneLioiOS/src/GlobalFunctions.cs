using System;
using System.Linq;

namespace IXTADOR.IxneLio.iOS
{
	public static class GlobalFunctions
	{
		/// <summary>
		/// An event is active while the local data holds one whose period includes now.
		/// </summary>
		public static bool isEventActive (object data, nfloat screenHeight, nfloat screenWidth)
		{
			var now = DateTime.UtcNow;
			return data is LocalStorageFile file && file.Events.Any (e => e.Start <= now && now <= e.End);
		}
	}
}
