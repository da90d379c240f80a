namespace Xamarin.InsightsCore {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Text.RegularExpressions;
	using System.Threading.Tasks;
	using Xamarin.InsightsCore.Attributes;
	using Xamarin.InsightsCore.Json;
	using Xamarin.InsightsCore.States;


	using Foundation;
	using UIKit;
	using CoreTelephony;
	using CoreFoundation;
	using SystemConfiguration;
	using ObjCRuntime;

	internal class BackgroundObserver
	{
		public bool IsBackgrounded;
		public BackgroundObserver ()
		{ }


		public event EventHandler<BackgroundedChangedEventArgs> BackgroundedChanged {
			add {
			}
			remove {
			}
		}

		public event EventHandler<EventArgs> Terminating {
			add {
			}
			remove {
			}
		}
		void EmitBackgroundChange(bool state)
		{ }

		void WillTerminate()
		{ }

		void OnDidEnterBackground (object sender, NSNotificationEventArgs args)
		{ }

		void OnWillEnterForeground (object sender, NSNotificationEventArgs args)
		{ }

		void OnDidBecomeActive (object sender, NSNotificationEventArgs args)
		{ }

		void OnWillResignActive (object sender, NSNotificationEventArgs args)
		{ }

		void OnWillTerminate (object sender, NSNotificationEventArgs args)
		{ }
	}

	internal static class HardwareDetector
	{
		/// <summary>
		/// Name of the sysctl entry that holds the hardware model identifier string.
		/// </summary>
		private const string hardwareProperty = "hw.machine";
		public static DeviceState DeviceState {
			get {
				return default(DeviceState);

			}
		}
		public static DeviceInfoData DeviceInfoData {
			get {
				return default(DeviceInfoData);

			}
		}
		public static string Model {
			get {
				return default(string);

			}
		}
		public static DeviceResolution Resolution {
			get {
				return default(DeviceResolution);

			}
		}
		public static DeviceResolution PhysicalSize {
			get {
				return default(DeviceResolution);

			}
		}
		public static string Orientation {
			get {
				return default(string);

			}
		}
		public static long FreeSpace {
			get {
				return default(long);

			}
		}
		public static string NetworkState {
			get {
				return default(string);

			}
		}
		public static FuzzyNetworkState FuzzyNetworkState {
			get {
				return default(FuzzyNetworkState);

			}
		}
		public static long MemoryUse {
			get {
				return default(long);

			}
		}
		public static long TotalMemory {
			get {
				return default(long);
			}
		}
		public static string CellularProvider {
			get {
				return default(string);

			}
		}

		public static string Version {
			get {
				return default(string);

			}
		}
		public static bool IsJailBroken {
			get {
				return default(bool);

			}
		}
		public static float BatteryLevel {
			get {
				return default(float);

			}
		}

		public static bool IsCharging {
			get {
				return default(bool);

			}
		}
	}

	internal class PlatformServices : IPlatformServices
	{
		static string ConfigDirectory {
			get {
				return default(string);

			}
		}
		public PlatformServices ()
		{ }

		private readonly object lockObk;

		private readonly BackgroundObserver backgroundObserver;
		private readonly PLCrashReporterHandler crashReporterHandler;

		private DeviceResolution deviceResolution;
		private UIObserver uiObserver;

		void HandlePendingCrashReporterReport ()
		{ }

		public delegate void UnhandledExceptionMockHandler (Exception exception);

		void MockOnUnhandledException (object sender, PortableUnhandledExceptionEventArgs portableUnhandledExceptionEventArgs)
		{ }

		void HandleException (object sender, Exception exception)
		{ }

		void OnReachabilityChanged (object sender, EventArgs eventArgs)
		{ }

		void UpdateDeviceResolution (DeviceResolution res)
		{ }

		public void EmitInternalException (Exception exception, bool disableInsights = false)
		{ }

		public event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException
		{
			add
			{
			}
			remove
			{
			}
		}

		public event EventHandler<PortableUnhandledExceptionEventArgs> InternalException
		{
			add
			{
			}
			remove
			{
			}
		}

		public event EventHandler<BackgroundedChangedEventArgs> BackgroundStateChange
		{
			add
			{
			}
			remove
			{
			}
		}

		public event EventHandler<EventArgs> Terminating
		{
			add
			{
			}
			remove
			{
			}
		}

		public event EventHandler<PortableCrashBlobEventArgs> NewCrashBlob
		{
			add
			{
			}
			remove
			{
			}
		}

		public event EventHandler<FuzzyNetworkChangeEventArgs> NetworkChanged
		{
			add
			{
			}
			remove
			{
			}
		}

		public event EventHandler<PortableTrackEventArgs> TrackEvent
		{
			add
			{
			}
			remove
			{
			}
		}

		public void Ready ()
		{ }

		void UIObserverOnViewControllerChanged (object sender, UIViewController uiViewController)
		{ }
		public void InjectMockEventEmitter (IMockUnhandledExceptionEventEmitter eventEmitter)
		{ }

		public void DeleteFile (string filename)
		{ }

		/// <summary>
		/// NoInlining keeps each call as its own stack frame.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void LogDebug (string message)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void LogWarning (string message)
		{ }

		void CheckForNewCrashReporterReports ()
		{ }

		void CurrentDomainOnUnhandledException (object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
		{ }

		void EmitTrackEvent (string id, IDictionary<string, string> data)
		{ }

		void EmitTrackEvent (string id, string key, string value)
		{ }

		void GetAppUptime ()
		{ }

		void InvokeOnUIThread (Action action)
		{ }

		void BackgroundObserverOnBackgroundedChanged (object source, BackgroundedChangedEventArgs args)
		{ }

		void BackgroundObserverOnTerminating (object source, EventArgs args)
		{ }

		void RunStartupChecks ()
		{ }
	}


	internal class MemoryHelper
	{
		//https://developer.apple.com/library/mac/documentation/Darwin/Reference/ManPages/man3/mach_task_self.3.html
		static int machTaskSelf;
		/// <summary>
		/// Passed by ref to task_info, so the field order and sizes must match the native layout. A
		/// mismatch silently misplaces every following field.
		/// </summary>
		struct task_basic_info
		{
			public int suspend_count;
			public int virtual_size;
			public int resident_size;
			public long user_time;
			public long system_time;
			public int policy;
		}

		/// <summary>
		/// Passed by ref to host_statistics, so the field order and the 4-byte int size must match
		/// the native struct exactly. Reordering or widening a field shifts every later count.
		/// </summary>
		struct vm_statistics
		{
			public int free_count;
			public int active_count;
			public int inactive_count;
			public int wire_count;
			public int zero_fill_count;
			public int reactivations;
			public int pageins;
			public int pageouts;
			public int faults;
			public int cow_faults;
			public int lookups;
			public int hits;
		}
		//0 same as KERN_SUCCESS
		private const int KERN_SUCCESS = 0;
		/// <summary>
		/// Flavor selectors tell the kernel which struct layout to write. Each must stay paired
		/// with the struct passed alongside it.
		/// </summary>
		private const int TASK_BASIC_INFO = 4;
		private const int HOST_VM_INFO = 2;

		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int task_info (int target_task, int flavor, ref task_basic_info task_info_out, ref int task_info_outCnt);

		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int mach_host_self ();
		/// <summary>
		/// vm_statistics counts are in pages, so multiplying by this page size gives bytes. With a
		/// 4096-byte page, a free_count of 1000 is 4,096,000 bytes.
		/// </summary>
		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int host_page_size (int host_priv, out int page_size);
		/// <summary>
		/// host_info_count is in and out, counted in 4-byte units. For the twelve int fields of
		/// vm_statistics that is 48 bytes, so the count is 12. On return it holds how many units
		/// the kernel filled.
		/// </summary>
		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int host_statistics (int host_priv, int flavor, ref vm_statistics host_info, ref int host_info_count);
	}

	internal static class Reachability
	{
		public static String HostName;
		private static NetworkReachability adHocWiFiNetworkReachability;
		private static NetworkReachability defaultRouteReachability;
		private static NetworkReachability remoteHostReachability;

		static void OnChange (NetworkReachabilityFlags flags)
		{ }

		public static event EventHandler ReachabilityChanged {
			add {
			}
			remove {
			}
		}
	}

	/// <summary>
	/// Carries the NSError that caused the failure so callers can inspect it after catching.
	/// </summary>
	internal class PLCrashReporterReadDataException : Exception
	{
		public NSError Error;
		public PLCrashReporterReadDataException (NSError error)
		{ }
	}

	internal class PLCrashReporterHandler
	{
		readonly PLCrashReporter.PLCrashReporter crashReporter;

		public bool HasPendingCrashReport {
			get {
				return default(bool);

			}
		}
		public byte[] PendingCrashReports {
			get {
				return default(byte[]);
			}
		}
		public PLCrashReporterHandler ()
		{ }
		void EnableCrashReporter ()
		{ }
	}

	internal static class SignalHelper
	{
		/// <summary>
		/// SetLastError is false, so errno is not captured after the call. Judge success from the
		/// return value, which POSIX defines as 0 on success and -1 on failure.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("/usr/lib/libc.dylib", SetLastError = false)]
		public static extern int sigaction (Signal sig, nint action, nint oldAction);

		/// <summary>
		/// These values are passed straight to sigaction, so they must equal Darwin's signal
		/// numbers. SIGBUS in particular differs between platforms.
		/// </summary>
		public enum Signal
		{
			SIGABRT = 6,
			SIGFPE = 8,
			SIGBUS = 10,
			SIGSEGV = 11,
		}

		public static void HookSignalHandling (Action signalHandlingCode)
		{ }

	}

	internal class UIPageViewControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
			}
			remove {
			}
		}

		private EventHandler<UIViewController> handler;

		public bool hasChildren {
			get {
				return default(bool);
			}
		}

		public UIViewController CurrentView {
			get {
				return default(UIViewController);

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return default(IUIObserver);

			}
		}

		private readonly UIPageViewController controller;

		/// <summary>
		/// The ref parameter lets the constructor reassign the caller's variable. The same holds
		/// for the other observer constructors that take their controller or window by ref.
		/// </summary>
		public UIPageViewControllerObserver (ref UIPageViewController controller)
		{ }

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{ }
	}

	internal class TabBarControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
			}
			remove {
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;
		private readonly UITabBarController controller;
		private IUIObserver childObserver;

		public bool hasChildren {
			get {
				return default(bool);
			}
		}

		public UIViewController CurrentView {
			get {
				return default(UIViewController);

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return default(IUIObserver);

			}
		}

		public TabBarControllerObserver (ref UITabBarController controller)
		{ }

		private void OnSelectedViewControllerChanged (NSObservedChange change)
		{ }

		void HookUpChildViewChangeEvent (UIViewController viewController)
		{ }

		private void ChildObserverViewControllerChanged (object sender, UIViewController uiViewController)
		{ }

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{ }
	}

	internal class UINavigationControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
			}
			remove {
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;

		public bool hasChildren {
			get {
				return default(bool);
			}
		}

		public UIViewController CurrentView {
			get {
				return default(UIViewController);

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return default(IUIObserver);

			}
		}

		private readonly UINavigationController controller;

		public UINavigationControllerObserver (ref UINavigationController controller)
		{ }

		private void OnVisibleViewControllerChanged (NSObservedChange change)
		{ }

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{ }
	}

	internal class UIObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
			}
			remove {
			}
		}

		private IUIObserver uiWindowObserver;

		public UIObserver ()
		{ }

		void ObserveStoryBoardUI ()
		{ }

		void UIWindowObserverOnViewControllerChanged (object sender, UIViewController uiViewController)
		{ }

		void InvokeOnUIThread (Action action)
		{ }

		public void Dispose ()
		{ }

		private EventHandler<UIViewController> handler;

		public bool hasChildren {
			get {
				return default(bool);
			}
		}

		public UIViewController CurrentView {
			get {
				return default(UIViewController);

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return default(IUIObserver);

			}
		}

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{ }

		void OnObserveTaskCompleted (Task task)
		{ }
	}

	internal class UISplitViewControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
			}
			remove {
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;
		private readonly UISplitViewController controller;
		private IUIObserver childObserver;

		public bool hasChildren {
			get {
				return default(bool);
			}
		}

		public UIViewController CurrentView {
			get {
				return default(UIViewController);

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return default(IUIObserver);

			}
		}

		public UISplitViewControllerObserver (ref UISplitViewController controller)
		{ }

		void HookUpChildViewChangeEvent (UIViewController viewController)
		{ }

		private void ChildObserverViewControllerChanged (object sender, UIViewController uiViewController)
		{ }

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{ }
	}

	internal class UIViewControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
			}
			remove {
			}
		}

		private EventHandler<UIViewController> handler;

		public bool hasChildren {
			get {
				return default(bool);
			}
		}

		private UIViewController currentView;

		public UIViewController CurrentView {
			get {
				return default(UIViewController);

			}
			private set {
			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return default(IUIObserver);

			}
		}

		public UIViewControllerObserver (ref UIViewController controller)
		{ }

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{ }
	}

	internal class UIWindowObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
			}
			remove {
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;
		private readonly UIWindow uiWindow;
		private IUIObserver childObserver;

		public bool hasChildren {
			get {
				return default(bool);
			}
		}

		public UIViewController CurrentView {
			get {
				return default(UIViewController);

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return default(IUIObserver);

			}
		}

		public UIWindowObserver (ref UIWindow uiWindow)
		{ }

		void OnRootViewControllerChanged (NSObservedChange change)
		{ }

		void HookUpChildViewChangeEvent (UIViewController viewController)
		{ }

		private void ChildObserverViewControllerChanged (object sender, UIViewController uiViewController)
		{ }

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{ }
	}

	internal class ApiBlob
	{
		public string DataString {
			get {
				return default(string);
			}
		}
		/// <summary>
		/// Readonly fields are fixed once the constructor finishes, so ApiRevision, Endpoint and
		/// the timestamps never change for a given blob.
		/// </summary>
		public readonly int ApiRevision;
		private string dataStringLazyCached;
		public readonly string Endpoint;
		[JsonIgnore]
		public readonly long Timestamp;
		[JsonIgnore]
		public readonly long InTimestampOrder;

		readonly Envelope envelope;

		public ApiBlob (string endpoint, int apiRevision, string dataString)
		{ }

		public ApiBlob (string endpoint, Envelope dataEnvelope)
		{ }

		public void LazyCacheDataString ()
		{ }
	}

	internal class CachedString
	{
		public readonly bool DoNotHash;
		public event SavedEventHandler FlushedToDisk {
			add {
			}
			remove {
			}
		}

		private string hash;

		private string cache;
		private object lockObj;
		readonly string id;

		/// <summary>
		/// Volatile makes each read see the latest write across threads, but it does not make a
		/// check-then-set on this flag atomic.
		/// </summary>
		private volatile bool flushQueued;

		public CachedString (string id, bool doNotHash = false)
		{ }

		void QueueFlush ()
		{ }

		void FlushToDisk (bool fireEvent)
		{ }

		private SavedEventHandler handlerFlushedToDisk;

		public delegate void SavedEventHandler (object sender);

		void OnFlushTaskCompleted (Task task)
		{ }
	}

	internal class CommunicationWorker
	{
		/// <summary>
		/// This is a value type, so assigning or returning it copies the struct. The Exception and
		/// Journal it holds are references and stay shared between the copies.
		/// </summary>
		public struct CommunicationResult
		{
			public Exception Exception;
			public Journal QueuedJournal;
		}

		readonly INetworkAvailability networkAvailability;
		readonly IWebPoster webPoster;
		const int queueWaitTime = 5000;
		public bool IsBusy {
			get {
				return default(bool);

			}
		}
		private bool communicationQueued;
		private readonly string apiKey;

		public CommunicationWorker (string apiKey)
		{ }

		public CommunicationWorker (string apiKey, INetworkAvailability networkAvailability)
		{ }

		public CommunicationWorker (string apiKey, INetworkAvailability networkAvailability, IWebPoster webPoster)
		{ }

		private void SendData (string data)
		{ }

		private void SendData (byte[] data, CompressionType compressionType)
		{ }

		static readonly Regex emptyJournal;
	}

	internal class InsightsIsNotInitialized : Exception
	{
		public InsightsIsNotInitialized ()
		{ }
	}

	internal class InvalidInitialization : Exception
	{
		public InvalidInitialization (string message)
		{ }
	}

	internal class Core
	{
		internal WebApi WebApi;

		private readonly long startupTime;

		/// <summary>
		/// These fields are volatile, so each single read or write is visible across threads. A
		/// read followed by a dependent write is still not atomic, and volatile alone gives no
		/// ordering between two different fields.
		/// </summary>
		private volatile string apiKey;
		private volatile bool disableCollection;
		private volatile bool disableDataCommunication;
		private volatile bool silentDisable;
		private volatile bool clientDebugMode;
		private volatile string userIdentity;
		private volatile INetworkAvailability networkAvailability;
		private volatile CommunicationWorker communicationWorker;

		private bool ClientDebugMode {
			set {
			}
		}
		public string UserIdentity {
			set {
			}
		}

		private bool initialized;

		public Core ()
		{ }

		public bool ForceDataCommunication {
			set {
			}
		}

		public bool DisableCollection {
			set {
			}
		}

		public bool DisableDataCommunication {
			set {
			}
		}

		public bool DisableExceptionCatching {
			set {
			}
		}

		private readonly object communicationWorkerLock;
		private bool communicationQueued;
		private Task communicationTask;

		void HandleInternalException (object source, PortableUnhandledExceptionEventArgs arguments)
		{ }

		public void Initialize (string clientApiKey)
		{ }

		/// <summary>
		/// blockOnStartupCrashes defaults to false, so the shorter overloads never ask for it.
		/// </summary>
		public void Initialize (string apikey, WebApi webApi, INetworkAvailability givenNetworkAvailability, IWebPoster webPoster, bool blockOnStartupCrashes = false)
		{ }

		void CheckForPendingCrashReports ()
		{ }

		void SetupUnhandledExceptionHandlers ()
		{ }

		void SetupPlatformServices ()
		{ }

		void PlatformServicesOnTrackEvent (object sender, PortableTrackEventArgs portableTrackEventArgs)
		{ }

		private void OnNetworkChanged (object sender, FuzzyNetworkChangeEventArgs fuzzyNetworkChangeEventArgs)
		{ }

		void OnNewCrashBlob (object source, PortableCrashBlobEventArgs args)
		{ }

		public void Identify (string uid, string key, string value)
		{ }

		public void Identify (string uid, IDictionary<string, string> data)
		{ }

		/// <summary>
		/// The parameter is ref, so the method may replace the caller's dictionary instance, not
		/// just change its entries. Callers must use the variable afterwards rather than an earlier
		/// copy of the reference.
		/// </summary>
		public void SanatizeTrackData (ref IDictionary<string, string> data)
		{ }

		void Track (string uid, string key, string value)
		{ }

		public void Track (string uid, IDictionary<string, string> table = null)
		{ }


		/// <summary>
		/// With no arguments, the exception is null and the severity is Warning.
		/// </summary>
		public void SubmitException (Exception exception = null, Insights.Severity warningLevel = Insights.Severity.Warning)
		{ }

		public void SubmitException (Exception exception, IDictionary extraData, Insights.Severity warningLevel = Insights.Severity.Warning)
		{ }

		public void SubmitException (Exception exception, string key, string value, Insights.Severity warningLevel = Insights.Severity.Warning)
		{ }

		public void ReportCrashBlob (byte[] blob, string type)
		{ }

		void OnBackgroundStateChange (bool backgroundState)
		{ }

		void OnTerminating ()
		{ }

		void DeviceInfoCheck ()
		{ }

		internal void OnUnhandledException (Exception exception)
		{ }

		void PlatformServicesOnUnhandledException (object sender, PortableUnhandledExceptionEventArgs portableUnhandledExceptionEventArgs)
		{ }

		void TaskSchedulerOnUnobservedTaskException (object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
		{ }

		void OnMessageBusEvent (MessageBusEvent name, object data)
		{ }

		void OnCommunicationTaskCompleted (Task task)
		{ }

		void PlatformServicesOnBackgroundStateChange (object sender, BackgroundedChangedEventArgs change)
		{ }

		void PlatformServicesOnTerminating (object source, EventArgs args)
		{ }

		void OnCheckTaskCompleted (Task task)
		{ }

		void SendQueuedData ()
		{ }
	}

	internal class DebugModeStopWatch : IStopwatch
	{
		public void Start ()
		{ }
		public void Stop ()
		{ }
		public void Restart ()
		{ }
		public long ElapsedMilliseconds {
			get {
				return default(long);

			}
		}
		public DebugModeStopWatch ()
		{ }
	}

	internal class DebugModeWebPoster : IWebPoster
	{
		public bool ShouldReturnPingTrue;
		public bool ShouldReturnNewDeviceInfoRequest;
		public DebugModeWebPoster ()
		{ }

		public void WebPostBlob (string host, string apikey, ApiBlob blob)
		{ }

		public void WebPostString (string endpoint, string json, CompressionType compressionType = CompressionType.None)
		{ }

		public void WebPostBytes (string endpoint, byte[] data, CompressionType compressionType = CompressionType.None)
		{ }

		public void WebPostStringWithCallback (string endpoint, string message, WebPostBlobWithCallbackCallback callback)
		{ }
	}

	internal class DebugModeExceptionProcessor : IExceptionProcessor
	{
		public DebugModeExceptionProcessor ()
		{ }
	}
}
