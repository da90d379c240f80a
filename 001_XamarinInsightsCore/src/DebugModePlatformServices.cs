/*
 * A platform layer whose members do nothing or return fixed values. This class never raises its
 * own events, its files are in-memory streams that are thrown away, and its queries answer with
 * device id "debug", time 0, no compression and empty lists. DebugNetworkAvailability likewise
 * reports an unknown, inactive network and ignores every setter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore
{
	internal sealed class DebugModePlatformServices : IPlatformServices
	{
		/// <summary>
		/// Each event starts with an empty delegate, so it can be raised without a null check.
		/// </summary>
		public event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException = delegate {};
		public event EventHandler<PortableUnhandledExceptionEventArgs> InternalException = delegate {};
		public event EventHandler<BackgroundedChangedEventArgs> BackgroundStateChange = delegate {};

		public event EventHandler<EventArgs> Terminating = delegate {};
		public event EventHandler<PortableCrashBlobEventArgs> NewCrashBlob = delegate {};
		public event EventHandler<FuzzyNetworkChangeEventArgs> NetworkChanged = delegate {};
		public event EventHandler<PortableTrackEventArgs> TrackEvent = delegate {};

		public void Ready()
		{
		}

		public void InjectMockEventEmitter(IMockUnhandledExceptionEventEmitter eventEmitter)
		{
		}

		public void DeleteFile(string filename)
		{
		}

		public void LogDebug(string message)
		{
		}

		public void LogWarning(string message)
		{
		}

		public string GetDeviceId()
		{
			return "debug";
		}

		public bool IsBackgrounded()
		{
			return false;
		}

		public IExceptionProcessor GetExceptionProcessor()
		{
			return new DebugModeExceptionProcessor();
		}

		public Assembly[] GetAssemblies()
		{
			return new Assembly[0];
		}

		public DeviceInfoData GetDeviceInfoData()
		{
			return new DeviceInfoData();
		}

		/// <summary>
		/// Every call hands back a new empty MemoryStream, so reads find nothing and anything
		/// written is dropped with the stream.
		/// </summary>
		public Stream GetFileReadStream(string id)
		{
			return new MemoryStream();
		}

		public Stream GetFileWriteStream(string id)
		{
			return new MemoryStream();
		}

		public string[] GetDirectoryListing()
		{
			return new string[0];
		}

		public AppState GetAppState()
		{
			return new AppState();
		}

		public DeviceState GetDeviceState()
		{
			return new DeviceState();
		}

		public string GetAppVersion()
		{
			return null;
		}

		public string GetAppExtraVersion()
		{
			return null;
		}

		/// <summary>
		/// Reporting false keeps IOWriter and WebPoster45 on their uncompressed path, so they never
		/// reach GetCompressedStream here.
		/// </summary>
		public bool IsCompressedStreamSupported()
		{
			return false;
		}

		public Stream GetCompressedStream(Stream stream, CompressionMode compressionMode)
		{
			return stream;
		}

		public IWebPoster CreateWebPoster()
		{
			return new DebugModeWebPoster();
		}

		public IStopwatch GetStopwatch()
		{
			return new DebugModeStopWatch();
		}

		/// <summary>
		/// Returns the input unchanged rather than a hash of it.
		/// </summary>
		public string GenerateHash(string input)
		{
			return input;
		}

		/// <summary>
		/// Always 0, so every Envelope gets Timestamp 0 and its InTimestampOrder keeps counting up,
		/// and Journal names carry timestamp 0.
		/// </summary>
		public long GetMilliSecondsSinceEpoch()
		{
			return 0;
		}

		public string SystemLogs()
		{
			return "";
		}

		public void EmitInternalException(Exception exception, bool disableInsights = false)
		{
		}

		public void OnUnhandledException(object sender, PortableUnhandledExceptionEventArgs args)
		{
		}

		private void OnBackgroundStateChange(BackgroundedChangedEventArgs e)
		{
		}

		private void OnTerminating(EventArgs e)
		{
		}

		private void OnUnhandledException(PortableUnhandledExceptionEventArgs e)
		{
		}

		private void OnInternalException(PortableUnhandledExceptionEventArgs e)
		{
		}

		private void OnNetworkChanged(FuzzyNetworkChangeEventArgs e)
		{
		}

		private void OnNewCrashBlob(PortableCrashBlobEventArgs e)
		{
		}

		private void OnTrackEvent(PortableTrackEventArgs e)
		{
		}
	}

	/// <summary>
	/// Reads as an unknown, inactive network; setters discard their values, so ForceCommunication
	/// and LastCommunicationTime stay at their defaults, false and 0.
	/// </summary>
	internal class DebugNetworkAvailability : INetworkAvailability 
	{
		public bool disableCommunication;

		public DebugNetworkAvailability()
		{
		}

		public FuzzyNetworkState NetworkState
		{
			get { return FuzzyNetworkState.Unknown; }
			set {}
		}

		public bool ForceCommunication
		{
			get { return forceCommunication; }
			set {}
		}

		public bool IsActive
		{
			get { return false; }
			set {}
		}

		/// <summary>
		/// Has no setter and is never assigned, so it reads null.
		/// </summary>
		public string IsActiveReason
		{
			get;
		}

		public int LastCommunicationTime
		{
			get { return lastCommunicationTime; }
			set {}
		}

		/// <summary>
		/// Never pings and always reports failure.
		/// </summary>
		public bool TestCommunication(string apiHost)
		{
			return false;
		}

		private bool forceCommunication;

		private int lastCommunicationTime;
	}
}
