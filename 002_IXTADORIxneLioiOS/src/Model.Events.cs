using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Chess.GameLogic;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Events and challenges on the server, and the member who joins them.
	/// </summary>
	public partial class Model
	{
		static readonly Dictionary<string, Event> knownEvents = new Dictionary<string, Event> ();

		public string HOST_URL => BaseUrl ();

		/// <summary>The signed-in member, or null.</summary>
		public Shared.Models.UserInfo LoggedinArray => UserIdentity.Instance.Profile;

		public MonthlySchedule MonthlySchedule { get; } = new MonthlySchedule ();

		public async Task<List<UserEvent>> GetJoinedEvents ()
		{
			if (LoggedinArray == null)
				return new List<UserEvent> ();
			return Known (await ServerClient.GetAsync<List<UserEvent>> ("events/joined?memberId=" + LoggedinArray.MemberId));
		}

		public async Task<List<Event>> GetOngoingEvents () => Known (await ServerClient.GetAsync<List<Event>> ("events/ongoing"));

		/// <summary>
		/// Keeps the server's events going on as the local events, in place of the earlier ones, and reloads the in-memory
		/// copy; without an answer the earlier ones stand.
		/// </summary>
		public async void KeepOngoingEvents (Action onKept)
		{
			try {
				var events = await GetOngoingEvents ();
				LocalDataManager.DBconn.RunInTransaction (() => {
					LocalDataManager.DBconn.DeleteAll<LocalEvent> ();
					LocalDataManager.DBconn.InsertAll (events.Select (e => new LocalEvent { Id = e.EventId, Name = e.Name, Start = e.StartDate, End = e.EndDate }), "OR REPLACE", false);
				});
				Utility.RefreshMemoryDb ();
			} catch (System.Net.Http.HttpRequestException) {
			}
			onKept ();
		}

		public async Task<List<Event>> GetUpcomingEvents () => Known (await ServerClient.GetAsync<List<Event>> ("events/upcoming"));

		static List<T> Known<T> (List<T> events) where T : Event
		{
			lock (knownEvents)
				events.ForEach (e => knownEvents[e.Code] = e);
			return events;
		}

		public List<EventProduct> GetProductsByEventCode (string code)
		{
			lock (knownEvents)
				return knownEvents.TryGetValue (code, out var e) && e.Products != null ? e.Products : new List<EventProduct> ();
		}

		public string challenge_id;

		public string title_event;

		public string submitCode = "";

		public List<ChallengeMatch> ChallengeMatchList { get; set; } = new List<ChallengeMatch> ();

		public async Task GetMatchList (bool refresh)
		{
			if (refresh || ChallengeMatchList.Count == 0)
				ChallengeMatchList = await ServerClient.GetAsync<List<ChallengeMatch>> ("challenges/" + challenge_id + "/matches");
		}

		public string GetUsernameFromPreferences () => Remote.Preferences.ReadValue ("username");

		public string GetChallengeIdFromPreferences () => NSUserDefaults.StandardUserDefaults.StringForKey ("challenge_id");

		public string GetLastPageName () => NSUserDefaults.StandardUserDefaults.StringForKey ("LastPageName");

		public bool very_first_entry;
		public bool events_popup_shown;
		public bool join_popup_shown;
		public bool cancelJoinLockLoad;

		public void LogSomething (string text)
		{
			Console.WriteLine (text);
		}

		/// <summary>
		/// Redeems submitCode on the server; its answer is shown as a notice.
		/// </summary>
		public async void ProcessPurchaseCode_Phone (UIViewController controller)
		{
			var result = await ServerClient.PostAsync<JoinEventResult> ("purchasecodes", new { code = submitCode, memberId = LoggedinArray?.MemberId });
			CommonEffectsHandler.DisplayNotification (controller.View, result.message);
		}

		public void ProcessPurchaseCode_Pad (UIViewController controller) => ProcessPurchaseCode_Phone (controller);
	}

	public class MonthlySchedule
	{
		/// <summary>
		/// The worldwide monthly subscription, which is not sold for a single event.
		/// </summary>
		public string SUBSCRIPTION_APPLE_WW => "subscription.monthly.ww";
	}
}
