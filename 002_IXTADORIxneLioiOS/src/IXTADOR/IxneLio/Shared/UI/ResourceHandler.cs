/*
 * Holds a language code that defaults to tr and gets the back-button text from
 * BusinessInformation's translation lookup; ClearCache empties the static dictionary cache.
 */
using System.Collections.Generic;
using System.Xml;

namespace IXTADOR.IxneLio.Shared.UI
{
    public static class ResourceHandler
    {
        public static string LanguageCode = "tr";

        public static string Back => IXTADOR.IxneLio.iOS.BusinessInformation.GetTranslationByLanguage("BACK");

        private static XmlDocument _root;

        private static Dictionary<string, string> cache;

        static ResourceHandler()
        {
        }

        public static void ClearCache()
        {
            cache.Clear();
        }
    }
}
