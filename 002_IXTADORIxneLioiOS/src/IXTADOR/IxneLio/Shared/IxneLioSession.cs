/*
 * Asks the server for the signed-in user's subscription level and keeps it in a static property
 * the app reads. SubscriptionType's members travel as names through ServerClient's string enum
 * converter.
 */
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared
{
	/// <summary>The user's subscription, as the server knows it.</summary>
	public class IxneLioSession
	{
		/// <summary>
		/// Static, so every reader sees one value. It stays at SubscriptionLevel_Free, the enum's
		/// zero member, until a refresh succeeds.
		/// </summary>
		public static SubscriptionType SubscriptionType { get; set; }

		public async Task RefreshSubscriptionData()
		{
			var userId = await iOS.Model.Instance.GetStoredUserID();
			// The reply is read into a throwaway IxneLioSession, and only its Subscription is
			// copied into the static property. A failed request throws and leaves the old value in
			// place.
			SubscriptionType = (await ServerClient.GetAsync<IxneLioSession>("subscription/" + userId)).Subscription;
		}

		/// <summary>
		/// Target of the JSON reply. Only RefreshSubscriptionData reads it.
		/// </summary>
		public SubscriptionType Subscription { get; set; }
	}
}

namespace IXTADOR.IxneLio
{
	public enum SubscriptionType
	{
		SubscriptionLevel_Free,
		SubscriptionLevel_Unlocked
	}
}
