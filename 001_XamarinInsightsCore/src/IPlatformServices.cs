/*
 * Contract each platform implements for Device.platformServices: device and app facts, named file
 * storage, compression, HTTP posting, timing, logging, and a set of events. Journals are written
 * through GetFileWriteStream and deleted through DeleteFile, and Envelope and Journal take their
 * timestamps from GetMilliSecondsSinceEpoch.
 */
using System.Reflection;
using Xamarin.InsightsCore.Json;
using System.IO;
using System;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal interface IPlatformServices
	{
		event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException;
		event EventHandler<PortableUnhandledExceptionEventArgs> InternalException;
		event EventHandler<BackgroundedChangedEventArgs> BackgroundStateChange;
		event EventHandler<EventArgs> Terminating;
		event EventHandler<PortableCrashBlobEventArgs> NewCrashBlob;
		event EventHandler<FuzzyNetworkChangeEventArgs> NetworkChanged;
		event EventHandler<PortableTrackEventArgs> TrackEvent;
		void Ready();
		void InjectMockEventEmitter(IMockUnhandledExceptionEventEmitter eventEmitter);
		string GetDeviceId();
		bool IsBackgrounded();
		IExceptionProcessor GetExceptionProcessor();
		Assembly[] GetAssemblies();
		DeviceInfoData GetDeviceInfoData();
		Stream GetFileReadStream(string id);
		Stream GetFileWriteStream(string id);
		string[] GetDirectoryListing();
		void DeleteFile(string filename);
		AppState GetAppState();
		DeviceState GetDeviceState();
		string GetAppVersion();
		string GetAppExtraVersion();
		void LogDebug(string message);
		void LogWarning(string message);
		bool IsCompressedStreamSupported();
		/// <summary>
		/// IOWriter writes to the returned stream and then disposes it, and asks for one only after
		/// IsCompressedStreamSupported returned true.
		/// </summary>
		Stream GetCompressedStream(Stream stream, CompressionMode compressionMode);
		IWebPoster CreateWebPoster();
		IStopwatch GetStopwatch();
		string GenerateHash(string input);
		void EmitInternalException(Exception exception, bool disableInsights = false);
		/// <summary>
		/// Milliseconds; Journal divides the value by 1000 to get seconds.
		/// </summary>
		long GetMilliSecondsSinceEpoch();
		string SystemLogs();
	}
}
