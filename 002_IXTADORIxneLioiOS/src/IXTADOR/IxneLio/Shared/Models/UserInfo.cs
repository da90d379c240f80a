using System;

namespace IXTADOR.IxneLio.Shared.Models
{
	/// <summary>
	/// An account as the server describes it.
	/// </summary>
	public class UserInfo
	{
		public Guid Id { get; set; }

		public int Number { get; set; }

		public string Username { get; set; }

		public string Nickname { get; set; }

		public string Email { get; set; }

		public string CountryCode { get; set; }

		public string Gender { get; set; }

		public string WebUsername { get; set; }

		public string Role { get; set; }
	}
}
