/*
 * OVERVIEW reads Overview.json from the app bundle anew on every access. ParsedStoryVO is a title,
 * text and icon record.
 */
using System.IO;
using Foundation;

namespace IXTADOR.IxneLio.Shared.Business
{
	public static class StoryResources
	{
		public static string OVERVIEW => File.ReadAllText (NSBundle.MainBundle.PathForResource ("Overview", "json"));
	}

	public class ParsedStoryVO
	{
		public string Title;

		public string Text;

		public string Icon;
	}
}
