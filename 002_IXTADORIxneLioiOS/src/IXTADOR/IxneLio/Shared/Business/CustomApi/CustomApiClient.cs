using System;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Models;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// The server's member calls.
	/// </summary>
	public class CustomApiClient
	{
		public Task<ProfileResult> GetProfile (Guid memberId) => ServerClient.GetAsync<ProfileResult> ("members/" + memberId);

		public Task<MessageResult> JoinEvent (string eventCode, Guid memberId) => ServerClient.PostAsync<MessageResult> ("events/join", new { eventCode, memberId });
	}

	public class ProfileResult
	{
		public UserInfo memberProfile { get; set; }
	}

	public class MessageResult
	{
		public string message { get; set; }
	}
}
