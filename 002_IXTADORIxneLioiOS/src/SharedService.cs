/*
 * A static service locator for the iOS app. The billing, category, filesystem and video services
 * are created once when the type is first used, while Storage stays null until SetupSharedLibrary
 * runs. SetupSharedLibrary backs AppStorage with NSUserDefaults and registers web, network-status
 * and UI-thread dispatch implementations in the shared Services registry. It must run before any
 * code reads Storage or resolves those interfaces.
 */
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared.Services.Network;
using IXTADOR.IxneLio.Shared.Storage;
using IXTADOR.IxneLio.Shared.ViewModels;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class SharedService
	{
		public static AppStorage Storage { get; private set; }

		public static IInAppBillingService InAppService { get; } = new ITunesBillingService();

		public static CategoryManager CategoryManager { get; } = new CategoryManager();

		public static Filesystem Filesystem { get; } = new Filesystem();

		public static VideoTrainingManager VideoTrainingManager { get; } = new VideoTrainingManager();

		public static VideoService VideoService { get; } = new VideoService();

		public static void SetupSharedLibrary()
		{
			Storage = new AppStorage(new iOSUserDefaultsKeyValueStore());
			Services.Register<IWebService>(new WebService());
			Services.Register<INetworkConnectionStatusProvider>(new iOSNetworkConnectionStatusProvider());
			Services.Register<IDispatchOnUIThread>(new DispatchAdapter(UIApplication.SharedApplication));
		}
	}
}
