using System;
using System.IO;
using Foundation;
using IXTADOR.IxneLio.NativeCommunication;
using Swash.Messaging.iOS;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The round just played (tokens earned, whether the tournament ended), the user's picture and sharing it.</summary>
	public class ShopManager
	{
		public static ShopManager SharedInstance { get; } = new ShopManager ();

		public bool TourneyEnded { get; set; }

		public EndGameReward EndGameReward { get; } = new EndGameReward ();

		string ProfilePicturePath => Path.Combine (Model.Instance.workingDocsDir, "profile_picture.png");

		public bool HasProfilePicture () => File.Exists (ProfilePicturePath);

		public UIImage GetProfilePicture () => UIImage.FromFile (ProfilePicturePath);

		public ShareAdapter SetupShareAdapter (string network, string text, bool withPicture, bool isWin) => new ShareAdapter (network);
	}

	public class EndGameReward
	{
		public int TokenEarned { get; set; }
	}

	/// <summary>Shares through the handlers of the network's share message.</summary>
	public class ShareAdapter
	{
		readonly string network;

		public ShareAdapter (string network)
		{
			this.network = network;
		}

		/// <summary>Raised when the share is done: whether it was, and whether it earns a transaction.</summary>
		public event Action<bool, bool> Completed;

		public void Share ()
		{
			Messenger.Default.Send (new NativeMessage (), network == "Facebook" ? NativeMessage.ShareFacebook : NativeMessage.ShareTwitter);
			Completed?.Invoke (true, true);
		}
	}

	public class SharingManager
	{
		public static SharingManager SharedInstance { get; } = new SharingManager ();

		/// <summary>Keeps when the user last shared a result.</summary>
		public void SaveSharingData () => NSUserDefaults.StandardUserDefaults.SetString (DateTime.UtcNow.ToString ("o"), "LastSharing");
	}

	public static class ImageProcessing
	{
		/// <summary>The picture drawn at width by height.</summary>
		public static UIImage ResizeImageSoureBiggerSize (UIImage image, int width, int height)
		{
			UIGraphics.BeginImageContext (new CoreGraphics.CGSize (width, height));
			image.Draw (new CoreGraphics.CGRect (0, 0, width, height));
			var resized = UIGraphics.GetImageFromCurrentImageContext ();
			UIGraphics.EndImageContext ();
			return resized;
		}
	}

	/// <summary>The main menu of the challenges, from its nib.</summary>
	public class BaseChallengeVC : UIViewController
	{
		public BaseChallengeVC (string nibName, NSBundle bundle) : base (nibName, bundle)
		{
		}
	}
}
