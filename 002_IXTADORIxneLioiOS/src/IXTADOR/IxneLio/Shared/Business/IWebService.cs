using System.Threading.Tasks;

namespace IXTADOR.IxneLio.Shared.Business
{
	public interface IWebService
	{
		/// <summary>
		/// Has the server check an e-mail address, and send it a message in the language given if send is set; true when the address is valid.
		/// </summary>
		Task<bool> TranslateEmailCheckAsync (string email, string language, bool send);
	}
}
