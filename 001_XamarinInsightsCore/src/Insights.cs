using System;
using System.Collections.Generic;
using Xamarin.InsightsCore;

namespace Xamarin
{
	/// <summary>
	/// What the app calls: each call goes to the shared Core. Only Initialize lets its errors
	/// reach the caller; the others never break the app and log a warning instead.
	/// </summary>
	public static class Insights
	{
		public enum Severity
		{
			Warning,
			Error,
			Critical
		}

		/// <summary>
		/// Kinds of device data that can be left out of every envelope (see JsonFieldType).
		/// </summary>
		[Flags]
		public enum CollectionTypes
		{
			None = 0,
			HardwareInfo = 1,
			Jailbroken = 2,
			Locale = 4,
			NetworkInfo = 8,
			OSInfo = 16
		}

		public static void Initialize(string apiKey)
		{
			Device.Core.Initialize(apiKey);
		}

		public static void Track(string trackIdentifier, IDictionary<string, string> table = null)
		{
			Run(() => Device.Core.Track(trackIdentifier, table));
		}

		public static void Identify(string uid, string key, string value)
		{
			Run(() => Device.Core.Identify(uid, key, value));
		}

		public static void Report(Exception exception = null, Severity warningLevel = Severity.Warning)
		{
			Run(() => Device.Core.SubmitException(exception, warningLevel));
		}

		/// <summary>
		/// The handle times from its Start to its Dispose, and then tracks the event once.
		/// </summary>
		public static ITrackHandle TrackTime(string identifier, IDictionary<string, string> table = null)
		{
			return new TrackHandle(identifier, table, (id, data) => Track(id, data));
		}

		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				if (Device.PlatformServiceExists)
					Device.platformServices.EmitInternalException(e);
				else
					Console.Error.WriteLine("Insights: " + e.Message);
			}
		}
	}
}
