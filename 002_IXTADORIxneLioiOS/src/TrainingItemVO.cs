/*
 * Describes one training item (product id, texts, media file names, download and unlock state,
 * price) and exposes lower-case aliases that read or write the same fields. update persists only
 * the Unlocked flag.
 */
namespace IXTADOR.IxneLio.iOS
{
	public class TrainingItemVO
	{
		public string ProductId;

		public string Title;

		public string Description;

		public string HeaderKey;

		public string ThumbnailFilename;

		public string ImageFilename;

		public string VideoFilename;

		public string Url;

		public string Password;

		public string Salt;

		public int Difficulty;

		public int SecondsLength;

		public bool Free;

		public bool Unlocked;

		public bool Available;

		public bool IsDownloading;

		public bool IsDecrypting;

		public bool IsDownloadError;

		public int Percentage;

		public string price;

		public string currency;

		public string message;

		public string extension;

		public string ImageUrl => ImageFilename;

		public string id => ProductId;

		public string product_id => ProductId;

		public string title => Title;

		public int duration => SecondsLength;

		public string thumbpath {
			get { return ThumbnailFilename; }
			set { ThumbnailFilename = value; }
		}

		/// <summary>
		/// Inverted view of Unlocked: setting lock_ to true stores Unlocked as false.
		/// </summary>
		public bool lock_ {
			get { return !Unlocked; }
			set { Unlocked = !value; }
		}

		public void update ()
		{
			// The key joins the prefix and ProductId, so ProductId "t1" gives
			// "TrainingUnlockedt1"; no other field is saved.
			Foundation.NSUserDefaults.StandardUserDefaults.SetBool (Unlocked, "TrainingUnlocked" + ProductId);
		}

		public TrainingItemVO ()
		{
		}
	}
}
