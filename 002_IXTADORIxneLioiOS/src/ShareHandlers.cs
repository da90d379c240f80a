/*
 * Each subclass supplies a network name and a share URL. When a share runs, the base class tracks
 * a share_ event named for the network, with the result code, and then asks the system to open the
 * URL in a browser or mail app. Handlers reach callers only as an Action<NativeMessage>, through
 * the implicit conversion. Texts pass through Uri.EscapeDataString, so spaces and ampersands
 * survive inside the query.
 */
using System;
using Foundation;
using IXTADOR.IxneLio.NativeCommunication;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Business.Offline;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>Posts a game's result to a network when its share message comes.</summary>
	public abstract class ShareHandler
	{
		protected readonly Remote remote;
		protected readonly ShareData data;

		protected ShareHandler (Remote remote, ShareData data)
		{
			this.remote = remote;
			this.data = data;
		}

		protected abstract string Network { get; }

		protected abstract string PostUrl { get; }

		void Share (NativeMessage message)
		{
			// The code becomes an empty string when data or its Code is null.
			remote.Track (new GALogEvent ("share_" + Network, "" + data?.Code));
			UIApplication.SharedApplication.OpenUrl (new NSUrl (PostUrl));
		}

		/// <summary>
		/// The delegate is bound to this handler, so its remote and data travel with it.
		/// </summary>
		public static implicit operator Action<NativeMessage> (ShareHandler handler) => handler.Share;
	}

	public class ShareFacebook : ShareHandler
	{
		readonly string text;

		public ShareFacebook (Remote remote, string brag, string caption, string membershipMessage, string youtubeThumbnail, ShareData data) : base (remote, data)
		{
			text = brag + " " + caption;
		}

		protected override string Network => "facebook";

		protected override string PostUrl => "https://www.facebook.com/sharer/sharer.php?quote=" + Uri.EscapeDataString (text);
	}

	public class ShareTwitter : ShareHandler
	{
		readonly string text;

		public ShareTwitter (Remote remote, string text, ShareData data) : base (remote, data)
		{
			this.text = text;
		}

		protected override string Network => "twitter";

		protected override string PostUrl => "https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString (text);
	}

	public class ShareGoogle : ShareHandler
	{
		public ShareGoogle (Remote remote, ShareData data) : base (remote, data)
		{
		}

		protected override string Network => "google";

		protected override string PostUrl => "https://plus.google.com/share?url=" + Uri.EscapeDataString (Constants.APPSTOREURL);
	}

	public class ShareEmail : ShareHandler
	{
		readonly string subject, body;

		public ShareEmail (Remote remote, string subject, string body, string downloadLink, ShareData data) : base (remote, data)
		{
			this.subject = subject;
			// The download link goes at the end of the mail body, after a space.
			this.body = body + " " + downloadLink;
		}

		protected override string Network => "email";

		/// <summary>
		/// There is no address before the question mark, so the mail opens with no recipient.
		/// </summary>
		protected override string PostUrl => "mailto:?subject=" + Uri.EscapeDataString (subject) + "&body=" + Uri.EscapeDataString (body);
	}
}
