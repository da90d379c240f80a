/*
 * Static access point to the platform services object and the shared Core. Most of the library
 * reads platformServices directly, so it must be set before envelopes, journals or Id are used.
 */
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore
{
	internal static class Device
	{
		internal static IPlatformServices platformServices;

		private static volatile Core core;
		private static readonly object SyncRoot = new object();

		internal static IPlatformServices PlatformServices
		{
			set
			{
				platformServices = value;
			}
		}

		internal static bool PlatformServiceExists
		{
			get
			{
				return platformServices != null;
			}
		}

		internal static Core Core
		{
			get
			{
				// Core is created on first read and kept in the field.
				return core ?? (core = new Core());
			}
		}

		public static string Id
		{
			get
			{
				return platformServices.GetDeviceId();
			}
		}

		/// <summary>
		/// Bits set here make TinyJson drop every member tagged with a JsonFieldType that shares
		/// them.
		/// </summary>
		public static Insights.CollectionTypes DisabledCollectionTypes;
	}
}
