/*
 * Device conditions captured with each crash report. Disabling OSInfo drops battery, charging,
 * orientation, free space and memory use; disabling NetworkInfo drops operator and network state;
 * disabling HardwareInfo drops TotalMemory.
 */
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore.Json
{
	internal class DeviceState
	{
		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public float BatteryLevel;
		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public bool Charging;
		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public string DeviceOrientation;
		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public long FreeSpace;
		[JsonFieldType(Insights.CollectionTypes.OSInfo)]
		public long MemoryUse;
		[JsonFieldType(Insights.CollectionTypes.NetworkInfo)]
		public string MobileOperator;
		[JsonFieldType(Insights.CollectionTypes.NetworkInfo)]
		public string NetworkState;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public long TotalMemory;
	}
}
