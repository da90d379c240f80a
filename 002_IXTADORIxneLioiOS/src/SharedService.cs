using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared.Storage;

namespace IXTADOR.IxneLio.iOS
{
	public static class SharedService
	{
		public static AppStorage Storage { get; private set; }

		public static void SetupSharedLibrary()
		{
			Storage = new AppStorage(new iOSUserDefaultsKeyValueStore());
			Services.Register<IWebService>(new WebService());
		}
	}
}
