using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The store account the app runs under.</summary>
	public class DeliberateCoin
	{
		public static DeliberateCoin Instance { get; } = new DeliberateCoin();

		public CoinAccount Account { get; } = new CoinAccount();

		public class CoinAccount
		{
			public string PlatformOs => UIDevice.CurrentDevice.SystemName;
		}
	}
}
