using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.iOS
{
	public class OpenAppViewService
	{
		public static OpenAppViewService Instance { get; } = new OpenAppViewService ();

		/// <summary>
		/// Shows the server's messages for new players, one after the other; true when there were any.
		/// </summary>
		public async Task<bool> CheckForMessages (UIKit.UIViewController controller)
		{
			var messages = await ServerClient.GetAsync<string[]> ("messages/register");
			foreach (var message in messages)
				await DialogService.Instance.ShowPopupAlert (controller, string.Empty, message);
			return messages.Length > 0;
		}
	}
}
