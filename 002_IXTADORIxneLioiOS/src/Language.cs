using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	public class Language
	{
		[PrimaryKey]
		public string Short_Name { get; set; }

		[Ignore]
		public Phrases Phrase { get; } = new Phrases ();
	}

	/// <summary>The texts of the app in the user's language, by key.</summary>
	public class Phrases
	{
		public string this[string key] => BusinessInformation.GetTranslationByLanguage (key);
	}
}
