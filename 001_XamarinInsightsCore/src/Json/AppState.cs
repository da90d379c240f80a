/*
 * App state sent with each crash report; every field is tagged OSInfo, so disabling that type
 * leaves only the getType key.
 */
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore.Json
{
	internal class AppState
	{
		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public bool Backgrounded;

		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public long MemoryUse;

		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public string Orientation;
	}
}
