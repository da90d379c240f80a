/*
 * Loads an XML document into a static field once; Start returns at once when the document is
 * already loaded.
 */
using System.IO;
using System.Xml;

namespace IXTADOR.IxneLio.Shared.UI
{
	public static class CountryHandler
	{
		private static XmlDocument _root;

		private static void Start ()
		{
			if (_root != null)
				return;

			_root = new XmlDocument ();

			Stream resourceStream = null;

			StreamReader streamReader = new StreamReader (resourceStream);
			_root.LoadXml (streamReader.ReadToEnd ());
		}
	}
}
