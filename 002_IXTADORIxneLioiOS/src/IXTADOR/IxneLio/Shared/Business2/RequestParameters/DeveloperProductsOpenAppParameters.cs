/*
 * Request values: a user id as a Guid and a session id string.
 */
using System;

namespace IXTADOR.IxneLio.Shared.Business2.RequestParameters
{
	public class DeveloperProductsOpenAppParameters
	{
		public Guid UserId { get; set; }

		public string SessionId { get; set; }
	}
}
