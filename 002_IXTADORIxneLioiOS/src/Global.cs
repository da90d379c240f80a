using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Controller;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.iOS
{
	public static class Global
	{
		public static readonly ControllerCenter controllerCenter = new ControllerCenter();

		public class ControllerCenter
		{
			public Model Model => Model.Instance;

			public CacheManager DataCacheManager { get; } = new CacheManager();

			public ServerCall serverCall { get; } = new ServerCall();

			public async Task Buy(string pid)
			{
				await InAppPurchaseService.BuyProduct((await Model.GetProducts()).First(p => p.Pid == pid));
			}
		}

		public static class AppSetup
		{
			public static bool IS_IPAD => Utils.IPad;
		}

		/// <summary>Counts kept on the phone between sessions.</summary>
		public class CacheManager
		{
			const string UpgradedActiveHintsKey = "UpgradedActiveHints";

			public int GetUpgradedActiveHints() => (int)NSUserDefaults.StandardUserDefaults.IntForKey(UpgradedActiveHintsKey);

			public void SetUpgradedActiveHints(int count) => NSUserDefaults.StandardUserDefaults.SetInt(count, UpgradedActiveHintsKey);
		}

		public class ServerCall
		{
			/// <summary>Asks the server to give the user's hint savers back, then runs done.</summary>
			public async void ResetUpgradedActiveHint(ApiRequestType request, ApiEndPoint endPoint, Action done)
			{
				await ServerClient.PostAsync<object>(endPoint.ToString(), new { Request = request.ToString() });
				done();
			}
		}
	}
}
