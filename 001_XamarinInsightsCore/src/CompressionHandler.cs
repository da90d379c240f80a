/*
 * Answers whether compressed streams can be used, asking the platform services once they exist and
 * caching that answer from then on.
 */
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal static class CompressionHandler
	{
		static CompressionHandler()
		{
		}

		private static bool checkPerformed;
		private static bool cachedCheckResult;

		public static bool IsSupported
		{
			get
			{
				if (!checkPerformed)
				{
					cachedCheckResult = Device.PlatformServiceExists && Device.platformServices.IsCompressedStreamSupported();
					// Until platform services are set, the answer is false but is not cached, so a
					// later read asks again.
					checkPerformed = Device.PlatformServiceExists;
				}
				return cachedCheckResult;
			}
		}
	}
}
