using System;
using System.Collections.Generic;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.Shared.Business2.UserConnections
{
	/// <summary>
	/// A player's followers or following, with the player's name and whether the app's user blocks him.
	/// </summary>
	public class ConnectionsRequestResult
	{
		public string ErrorText { get; set; }

		public Exception Error { get; set; }

		public string Name { get; set; }

		public bool Blocked { get; set; }

		public List<UserConnectionResult> Items { get; set; }
	}
}
