using System;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business
{
	public static class ClientServices
	{
		/// <summary>
		/// Sets the app's user's status to the player: None stops following, Pending asks to follow. Without a network it fails.
		/// </summary>
		public static async Task<ConnectionStatusRequestResult> RequestConnectionStatus (string userId, UserConnectionStatus status, bool notify = true)
		{
			try {
				if (Context.IsOffline)
					throw new InvalidOperationException ("offline");
				return await ServerClient.PostAsync<ConnectionStatusRequestResult> ("connections/status", new { token = Settings.Instance.AccessToken, userId, status = status.ToString (), notify });
			} catch (Exception e) {
				return new ConnectionStatusRequestResult { Status = RequestResultStatus.Exception, Exception = e };
			}
		}

		public static Task<AchievementsResult> RetrieveAchievements (string userId)
		{
			return new Business2.AchievementsService (Settings.Instance.AccessToken).GetUserAchievments (null, userId);
		}

		/// <summary>
		/// Runs stop maxSpinTime milliseconds after start said it spins.
		/// </summary>
		public static async Task SpinWhileWaiting (Func<bool> start, Action stop, int maxSpinTime)
		{
			if (!start ())
				return;
			await Task.Delay (maxSpinTime);
			stop ();
		}

		public static async Task<UserConnectionsResult> SearchUsers (string text)
		{
			return await ServerClient.GetAsync<UserConnectionsResult> ("users/search?token=" + Uri.EscapeDataString (Settings.Instance.AccessToken ?? "") + "&text=" + Uri.EscapeDataString (text));
		}
	}
}
