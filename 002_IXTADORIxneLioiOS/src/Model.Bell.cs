using System;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class Model
	{
		/// <summary>
		/// Runs the callback with what identifies the player here; no six letter code is kept.
		/// </summary>
		public void Config (Action<object> onReady)
		{
			onReady (null);
		}

		public Task<bool> IsOnline () => Task.FromResult (!Context.IsOffline);

		public Task ErrorPopup (string message)
		{
			new UIAlertView ("Error", message, null, "OK").Show ();
			return Task.CompletedTask;
		}
	}

	public class SixLetterCode
	{
	}

	/// <summary>
	/// Another player's profile, the start of storyboard MemberProfile.
	/// </summary>
	[Foundation.Register ("MemberProfileViewController")]
	public class MemberProfileViewController : InspectUserProfileVC
	{
		public MemberProfileViewController (IntPtr handle) : base (handle)
		{
		}

		public SixLetterCode SixLetterCode { get; set; }
	}
}
