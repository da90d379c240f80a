/*
 * Posts an email, a language and a send flag to "accounts/emailcheck" and returns the reply's
 * "valid" field. A missing field, or one that is not a boolean, throws.
 */
using System.Text.Json;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	public class WebService : IWebService
	{
		public async Task<bool> TranslateEmailCheckAsync (string email, string language, bool send)
		{
			var reply = await ServerClient.PostAsync<JsonElement> ("accounts/emailcheck", new { email, language, send });
			return reply.GetProperty ("valid").GetBoolean ();
		}
	}
}
