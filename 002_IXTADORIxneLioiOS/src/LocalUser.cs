using System;
using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	public class LocalUser
	{
		[PrimaryKey]
		public Guid Id { get; set; }

		public string Username { get; set; }

		public string SessionToken { get; set; }

		/// <summary>
		/// The account's profile as the server gave it at sign-in, in JSON.
		/// </summary>
		public string Profile { get; set; }
	}
}
