using System.Reflection;
using Xamarin.InsightsCore.Json;
using System.IO;
using System;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Platform abstraction behind Device.PlatformServices; each platform supplies one.
	/// </summary>
	internal interface IPlatformServices
	{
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
		Stream GetCompressedStream(Stream stream, CompressionMode compressionMode);
		IWebPoster CreateWebPoster();
		IStopwatch GetStopwatch();
		string GenerateHash(string input);
		void EmitInternalException(Exception exception, bool disableInsights = false);
		long GetMilliSecondsSinceEpoch();
		string SystemLogs();
	}
}
