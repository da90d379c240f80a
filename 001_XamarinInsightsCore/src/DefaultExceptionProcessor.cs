using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Default exception processor.
	/// </summary>
	internal class DefaultExceptionProcessor : IExceptionProcessor
	{
		/// <summary>
		/// Default IExceptionProcessor used when no platform-specific processor is supplied.
		/// </summary>
		public DefaultExceptionProcessor()
		{
		}
	}
}
