using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business2.RequestParameters;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	public class WebApi_DbModelRepo
	{
		/// <summary>
		/// Tells the server the app was opened and returns the developer products it offers.
		/// </summary>
		public Task<string[]> GetDeveloperProductsOpenApp (DeveloperProductsOpenAppParameters parameters)
		{
			return ServerClient.PostAsync<string[]> ("developerproducts/openapp", parameters);
		}
	}
}
