/*
 * Device description wrapped by DeviceInfo. TinyJson drops tagged members when their collection
 * type is disabled, while ApplicationID, PlatformID and OS carry no tag and are always written.
 * For example, disabling HardwareInfo removes Drives, Manufacturer, Model, both sizes,
 * TotalMemory, CpuCount and Version, but keeps Jailbroken, MobileOperator and Locale.
 */
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore.Json
{
	internal class DeviceResolution
	{
		public float Height;

		public float Width;
	}

	internal class DeviceInfoData
	{
		public string ApplicationID;
		public string PlatformID;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public Drive[] Drives;
		[JsonFieldType(Insights.CollectionTypes.Jailbroken)]
		public bool Jailbroken;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public string Manufacturer;
		[JsonFieldType(Insights.CollectionTypes.NetworkInfo)]
		public string MobileOperator;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public string Model;

		public string OS;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public DeviceResolution PhysicalSize;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public DeviceResolution Resolution;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public long TotalMemory;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public int CpuCount;
		[JsonFieldType(Insights.CollectionTypes.Locale)]
		public string Locale;
		[JsonFieldType(Insights.CollectionTypes.HardwareInfo)]
		public string Version;
	}

	internal class Drive
	{
		public string Name;
		public long Size;
	}
}
