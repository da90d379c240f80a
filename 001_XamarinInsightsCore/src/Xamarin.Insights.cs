/*
 * Collects iOS device and app state and watches app lifecycle, network reachability, native crash
 * reports, unhandled exceptions and the view controller on screen, then turns these into events
 * and uploads. Core.Initialize installs a PlatformServices instance in Device.platformServices and
 * subscribes to its events. Those events, together with the public Track, Identify and
 * SubmitException calls, pass data to WebApi and then call SendQueuedData. SendQueuedData runs
 * CommunicationWorker.SendJournals on a background task, which posts the closed journal files kept
 * in the caches folder. Every Core entry point that calls CheckInitialized throws until Initialize
 * has run.
 */
namespace Xamarin.InsightsCore {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Text.RegularExpressions;
	using System.Threading.Tasks;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Security.Cryptography;
	using System.Text;
	using Xamarin.InsightsCore.Attributes;
	using Xamarin.InsightsCore.Json;
	using Xamarin.InsightsCore.Resources;
	using Xamarin.InsightsCore.States;


	using Foundation;
	using UIKit;
	using CoreTelephony;
	using CoreFoundation;
	using SystemConfiguration;
	using ObjCRuntime;

	/// <summary>
	/// Turns UIApplication lifecycle notifications into one backgrounded flag and two events. It
	/// subscribes in its constructor and never unsubscribes, so each instance keeps receiving
	/// notifications for the life of the process.
	/// </summary>
	internal class BackgroundObserver
	{
		/// <summary>
		/// Starts false, so the DidBecomeActive notification at launch finds no change and raises
		/// nothing.
		/// </summary>
		public bool IsBackgrounded;
		EventHandler<BackgroundedChangedEventArgs> backgroundedChanged;
		EventHandler<EventArgs> terminating;

		public BackgroundObserver ()
		{
			UIApplication.Notifications.ObserveDidEnterBackground (OnDidEnterBackground);
			UIApplication.Notifications.ObserveWillEnterForeground (OnWillEnterForeground);
			UIApplication.Notifications.ObserveDidBecomeActive (OnDidBecomeActive);
			UIApplication.Notifications.ObserveWillResignActive (OnWillResignActive);
			UIApplication.Notifications.ObserveWillTerminate (OnWillTerminate);
		}


		public event EventHandler<BackgroundedChangedEventArgs> BackgroundedChanged {
			add {
				backgroundedChanged += value;
			}
			remove {
				backgroundedChanged -= value;
			}
		}

		public event EventHandler<EventArgs> Terminating {
			add {
				terminating += value;
			}
			remove {
				terminating -= value;
			}
		}
		void EmitBackgroundChange(bool state)
		{
			// Two notifications report returning to the foreground, WillEnterForeground and then
			// DidBecomeActive. Skipping unchanged states means subscribers see a single false
			// event for one return.
			if (IsBackgrounded == state)
				return;
			IsBackgrounded = state;
			backgroundedChanged?.Invoke (this, new BackgroundedChangedEventArgs (state));
		}

		void WillTerminate()
		{
			terminating?.Invoke (this, EventArgs.Empty);
		}

		void OnDidEnterBackground (object sender, NSNotificationEventArgs args)
		{
			EmitBackgroundChange (true);
		}

		void OnWillEnterForeground (object sender, NSNotificationEventArgs args)
		{
			EmitBackgroundChange (false);
		}

		void OnDidBecomeActive (object sender, NSNotificationEventArgs args)
		{
			EmitBackgroundChange (false);
		}

		/// <summary>
		/// Resigning active, as during a system interruption, leaves the backgrounded state as it
		/// is; only DidEnterBackground sets it to true.
		/// </summary>
		void OnWillResignActive (object sender, NSNotificationEventArgs args)
		{ }

		void OnWillTerminate (object sender, NSNotificationEventArgs args)
		{
			WillTerminate ();
		}
	}

	/// <summary>
	/// Each property reads the live platform value on every access, so repeated reads can differ
	/// and nothing is cached.
	/// </summary>
	internal static class HardwareDetector
	{
		private const string hardwareProperty = "hw.machine";
		/// <summary>
		/// Wraps the first user Library directory as a drive, so sizes and free space describe the
		/// volume holding the app's data.
		/// </summary>
		static DriveInfo AppDrive {
			get {
				// A new DriveInfo is built on each access.
				return new DriveInfo (NSSearchPath.GetDirectories (NSSearchPathDirectory.LibraryDirectory, NSSearchPathDomain.User) [0]);
			}
		}
		/// <summary>
		/// Builds a snapshot of values that change while the app runs, as opposed to
		/// DeviceInfoData, which holds the mostly fixed description of the device.
		/// </summary>
		public static DeviceState DeviceState {
			get {
				return new DeviceState {
					BatteryLevel = BatteryLevel,
					Charging = IsCharging,
					DeviceOrientation = Orientation,
					FreeSpace = FreeSpace,
					MemoryUse = MemoryUse,
					MobileOperator = CellularProvider,
					NetworkState = NetworkState,
					TotalMemory = TotalMemory
				};

			}
		}
		public static DeviceInfoData DeviceInfoData {
			get {
				return new DeviceInfoData {
					ApplicationID = NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleIdentifier")?.ToString (),
					PlatformID = UIDevice.CurrentDevice.SystemName,
					Drives = new[] { new Drive { Name = AppDrive.Name, Size = AppDrive.TotalSize } },
					Jailbroken = IsJailBroken,
					Manufacturer = "Apple",
					MobileOperator = CellularProvider,
					Model = Model,
					OS = UIDevice.CurrentDevice.SystemName,
					PhysicalSize = PhysicalSize,
					Resolution = Resolution,
					TotalMemory = TotalMemory,
					CpuCount = Environment.ProcessorCount,
					Locale = System.Globalization.CultureInfo.CurrentCulture.Name,
					Version = Version
				};

			}
		}
		public static string Model {
			get {
				// Reads the machine identifier through sysctl, for example a hardware model code,
				// rather than the marketing name that UIDevice reports.
				return SysCtl.GetString (hardwareProperty);

			}
		}
		public static DeviceResolution Resolution {
			get {
				// Bounds are in points, and multiplying by Scale gives pixels: 375 by 812 points
				// at scale 3 gives 1125 by 2436.
				return new DeviceResolution {
					Height = (float)(UIScreen.MainScreen.Bounds.Height * UIScreen.MainScreen.Scale),
					Width = (float)(UIScreen.MainScreen.Bounds.Width * UIScreen.MainScreen.Scale)
				};

			}
		}
		public static DeviceResolution PhysicalSize {
			get {
				// Unlike Resolution, this keeps the size in points and does not apply the screen
				// scale.
				return new DeviceResolution {
					Height = (float)UIScreen.MainScreen.Bounds.Height,
					Width = (float)UIScreen.MainScreen.Bounds.Width
				};

			}
		}
		public static string Orientation {
			get {
				return UIDevice.CurrentDevice.Orientation.ToString ();

			}
		}
		public static long FreeSpace {
			get {
				return AppDrive.AvailableFreeSpace;

			}
		}
		public static string NetworkState {
			get {
				return Reachability.InternetConnectionStatus ().ToString ();

			}
		}
		public static FuzzyNetworkState FuzzyNetworkState {
			get {
				// Collapses the three-way status into the coarse state that Core forwards: not
				// reachable means Offline, Wi-Fi means WiFi, and any other reachable route means
				// Mobile.
				return Reachability.InternetConnectionStatus () == NetworkStatus.NotReachable ? FuzzyNetworkState.Offline
					: Reachability.InternetConnectionStatus () == NetworkStatus.ReachableViaWiFiNetwork ? FuzzyNetworkState.WiFi : FuzzyNetworkState.Mobile;

			}
		}
		public static long MemoryUse {
			get {
				return MemoryHelper.MemoryUse;

			}
		}
		public static long TotalMemory {
			get {
				return MemoryHelper.TotalMemory;
			}
		}
		public static string CellularProvider {
			get {
				// Yields null when the subscriber has no carrier, for example on a device without
				// a SIM.
				return new CTTelephonyNetworkInfo ().SubscriberCellularProvider?.CarrierName;

			}
		}

		public static string Version {
			get {
				return UIDevice.CurrentDevice.SystemVersion;

			}
		}
		public static bool IsJailBroken {
			get {
				// Reports the device as modified only when a fixed application folder exists; it
				// checks nothing else.
				return Directory.Exists ("/Applications/Cydia.app");

			}
		}
		public static float BatteryLevel {
			get {
				// UIKit reports only real values once battery monitoring is on, which the
				// PlatformServices constructor switches on.
				return UIDevice.CurrentDevice.BatteryLevel;

			}
		}

		public static bool IsCharging {
			get {
				// A battery that is full counts as charging, because the device is still on
				// external power.
				return UIDevice.CurrentDevice.BatteryState == UIDeviceBatteryState.Charging || UIDevice.CurrentDevice.BatteryState == UIDeviceBatteryState.Full;

			}
		}
	}

	/// <summary>
	/// The iOS implementation of the platform interface that Core relies on. It owns the lifecycle
	/// observer, the crash reporter and, once Ready runs, the UI observer, and it re-raises their
	/// signals as its own events. All file access goes through ConfigDirectory.
	/// </summary>
	internal class PlatformServices : IPlatformServices
	{
		static string ConfigDirectory {
			get {
				// Directory.CreateDirectory does nothing when the folder exists, so every access
				// makes sure the Insights folder under Caches exists and returns its full path.
				return Directory.CreateDirectory (Path.Combine (NSSearchPath.GetDirectories (NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User) [0], "Insights")).FullName;

			}
		}
		public PlatformServices ()
		{
			// The constructor wires every source at once, so events may fire as soon as it
			// returns, possibly before Core has subscribed. Building the crash reporter handler
			// here also enables native crash reporting through SignalHelper.
			lockObj = new object ();
			backgroundObserver = new BackgroundObserver ();
			backgroundObserver.BackgroundedChanged += BackgroundObserverOnBackgroundedChanged;
			backgroundObserver.Terminating += BackgroundObserverOnTerminating;
			crashReporterHandler = new PLCrashReporterHandler ();
			// The first subscriber to ReachabilityChanged creates and schedules the default-route
			// monitor, so network change notifications begin here.
			Reachability.ReachabilityChanged += OnReachabilityChanged;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
			// Needed so that BatteryLevel and BatteryState return real values instead of an
			// unknown state.
			UIDevice.CurrentDevice.BatteryMonitoringEnabled = true;
			UpdateDeviceResolution (HardwareDetector.Resolution);
		}

		private readonly object lockObj;

		private readonly BackgroundObserver backgroundObserver;
		private readonly PLCrashReporterHandler crashReporterHandler;

		private DeviceResolution deviceResolution;
		private UIObserver uiObserver;

		EventHandler<PortableUnhandledExceptionEventArgs> unhandledException;
		EventHandler<PortableUnhandledExceptionEventArgs> internalException;
		EventHandler<BackgroundedChangedEventArgs> backgroundStateChange;
		EventHandler<EventArgs> terminating;
		EventHandler<PortableCrashBlobEventArgs> newCrashBlob;
		EventHandler<FuzzyNetworkChangeEventArgs> networkChanged;
		EventHandler<PortableTrackEventArgs> trackEvent;

		void HandlePendingCrashReporterReport ()
		{
			try {
				// With no NewCrashBlob subscriber, the null-conditional call skips evaluating its
				// arguments, so the report is neither loaded nor purged and stays pending. When it
				// is read, the handler purges it, so it is delivered only once.
				newCrashBlob?.Invoke (this, new PortableCrashBlobEventArgs (crashReporterHandler.PendingCrashReports, CrashBlobTypes.PLCrashReporter));
			} catch (PLCrashReporterReadDataException e) {
				// A report that cannot be read becomes an internal exception instead of stopping
				// startup.
				EmitInternalException (e);
			}
		}

		public delegate void UnhandledExceptionMockHandler (Exception exception);

		void MockOnUnhandledException (object sender, PortableUnhandledExceptionEventArgs portableUnhandledExceptionEventArgs)
		{
			HandleException (sender, portableUnhandledExceptionEventArgs.Exception);
		}

		void HandleException (object sender, Exception exception)
		{
			unhandledException?.Invoke (this, new PortableUnhandledExceptionEventArgs (exception));
		}

		void OnReachabilityChanged (object sender, EventArgs eventArgs)
		{
			networkChanged?.Invoke (this, new FuzzyNetworkChangeEventArgs (HardwareDetector.FuzzyNetworkState));
		}

		void UpdateDeviceResolution (DeviceResolution res)
		{
			deviceResolution = res;
		}

		public void EmitInternalException (Exception exception, bool disableInsights = false)
		{
			// With no subscriber, or when the caller asks for it, the exception is only written to
			// standard error, so internal failures are never lost silently.
			if (disableInsights || internalException == null)
				LogWarning (exception.ToString ());
			else
				internalException (this, new PortableUnhandledExceptionEventArgs (exception));
		}

		public event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException
		{
			add
			{
				unhandledException += value;
			}
			remove
			{
				unhandledException -= value;
			}
		}

		public event EventHandler<PortableUnhandledExceptionEventArgs> InternalException
		{
			add
			{
				internalException += value;
			}
			remove
			{
				internalException -= value;
			}
		}

		public event EventHandler<BackgroundedChangedEventArgs> BackgroundStateChange
		{
			add
			{
				backgroundStateChange += value;
			}
			remove
			{
				backgroundStateChange -= value;
			}
		}

		public event EventHandler<EventArgs> Terminating
		{
			add
			{
				terminating += value;
			}
			remove
			{
				terminating -= value;
			}
		}

		public event EventHandler<PortableCrashBlobEventArgs> NewCrashBlob
		{
			add
			{
				newCrashBlob += value;
			}
			remove
			{
				newCrashBlob -= value;
			}
		}

		public event EventHandler<FuzzyNetworkChangeEventArgs> NetworkChanged
		{
			add
			{
				networkChanged += value;
			}
			remove
			{
				networkChanged -= value;
			}
		}

		public event EventHandler<PortableTrackEventArgs> TrackEvent
		{
			add
			{
				trackEvent += value;
			}
			remove
			{
				trackEvent -= value;
			}
		}

		public void Ready ()
		{
			// Core calls this after it has subscribed to every event, so a crash report found at
			// startup reaches a listener.
			RunStartupChecks ();
		}

		void UIObserverOnViewControllerChanged (object sender, UIViewController uiViewController)
		{
			// Reports each controller change as a "View" track event whose Name is the
			// controller's class name; a null controller, for example a window without a root, is
			// ignored.
			if (uiViewController != null)
				EmitTrackEvent ("View", "Name", uiViewController.GetType ().Name);
		}
		public void InjectMockEventEmitter (IMockUnhandledExceptionEventEmitter eventEmitter)
		{
			eventEmitter.UnhandledException += MockOnUnhandledException;
		}

		public void DeleteFile (string filename)
		{
			// Every file name is relative to ConfigDirectory. GetDirectoryListing returns bare
			// names in the same form, so its entries can be passed straight back here.
			File.Delete (Path.Combine (ConfigDirectory, filename));
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void LogDebug (string message)
		{
			System.Diagnostics.Debug.WriteLine ("Insights: " + message);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void LogWarning (string message)
		{
			Console.Error.WriteLine ("Insights: " + message);
		}

		void CheckForNewCrashReporterReports ()
		{
			if (crashReporterHandler.HasPendingCrashReport)
				HandlePendingCrashReporterReport ();
		}

		void CurrentDomainOnUnhandledException (object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
		{
			// ExceptionObject can hold something other than an Exception, in which case
			// subscribers receive a null exception.
			HandleException (sender, unhandledExceptionEventArgs.ExceptionObject as Exception);
		}

		void EmitTrackEvent (string id, IDictionary<string, string> data)
		{
			trackEvent?.Invoke (this, new PortableTrackEventArgs (id, data));
		}

		void EmitTrackEvent (string id, string key, string value)
		{
			EmitTrackEvent (id, new Dictionary<string, string> { { key, value } });
		}

		void GetAppUptime ()
		{ }

		void InvokeOnUIThread (Action action)
		{
			// Without a shared application, as in a test host, the action runs synchronously on
			// the calling thread; otherwise it is queued to the main thread and this returns at
			// once.
			if (UIApplication.SharedApplication == null)
				action ();
			else
				UIApplication.SharedApplication.BeginInvokeOnMainThread (action);
		}

		void BackgroundObserverOnBackgroundedChanged (object source, BackgroundedChangedEventArgs args)
		{
			backgroundStateChange?.Invoke (this, args);
		}

		void BackgroundObserverOnTerminating (object source, EventArgs args)
		{
			terminating?.Invoke (this, args);
		}

		public string GetDeviceId ()
		{
			return UIDevice.CurrentDevice.IdentifierForVendor.AsString ();
		}

		public bool IsBackgrounded ()
		{
			return backgroundObserver.IsBackgrounded;
		}

		public IExceptionProcessor GetExceptionProcessor ()
		{
			return new DefaultExceptionProcessor ();
		}

		public System.Reflection.Assembly[] GetAssemblies ()
		{
			return AppDomain.CurrentDomain.GetAssemblies ();
		}

		public DeviceInfoData GetDeviceInfoData ()
		{
			return HardwareDetector.DeviceInfoData;
		}

		public Stream GetFileReadStream (string id)
		{
			return File.OpenRead (Path.Combine (ConfigDirectory, id));
		}

		public Stream GetFileWriteStream (string id)
		{
			return File.Create (Path.Combine (ConfigDirectory, id));
		}

		public string[] GetDirectoryListing ()
		{
			// Strips directories so the names match the id arguments of the read, write and delete
			// methods.
			return Directory.GetFiles (ConfigDirectory).Select (Path.GetFileName).ToArray ();
		}

		public AppState GetAppState ()
		{
			return new AppState { Backgrounded = IsBackgrounded (), MemoryUse = HardwareDetector.MemoryUse, Orientation = HardwareDetector.Orientation };
		}

		public DeviceState GetDeviceState ()
		{
			return HardwareDetector.DeviceState;
		}

		public string GetAppVersion ()
		{
			return NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleShortVersionString")?.ToString ();
		}

		public string GetAppExtraVersion ()
		{
			return NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleVersion")?.ToString ();
		}

		public bool IsCompressedStreamSupported ()
		{
			return true;
		}

		public Stream GetCompressedStream (Stream stream, CompressionMode compressionMode)
		{
			var mode = compressionMode == CompressionMode.Decompress ? System.IO.Compression.CompressionMode.Decompress : System.IO.Compression.CompressionMode.Compress;
			// The last argument leaves the inner stream open when the gzip stream is disposed, so
			// the caller still owns the file stream and must close it, as SendJournals does with
			// its own using.
			return new System.IO.Compression.GZipStream (stream, mode, true);
		}

		public IWebPoster CreateWebPoster ()
		{
			return new WebPoster45 ();
		}

		public IStopwatch GetStopwatch ()
		{
			return new PlatformStopWatch ();
		}

		public string GenerateHash (string input)
		{
			// Hashes the UTF-8 bytes with SHA-256 and returns 64 upper-case hexadecimal
			// characters, so equal inputs always give equal strings.
			return Convert.ToHexString (SHA256.HashData (Encoding.UTF8.GetBytes (input)));
		}

		public long GetMilliSecondsSinceEpoch ()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
		}

		public string SystemLogs ()
		{
			return ASLObserver.SystemLogs ();
		}

		void RunStartupChecks ()
		{
			// The crash check runs synchronously on the caller's thread. The UI observer is built
			// on the main thread because it reads UIKit objects and registers key-value observers.
			CheckForNewCrashReporterReports ();
			InvokeOnUIThread (() => {
				uiObserver = new UIObserver ();
				uiObserver.ViewControllerChanged += UIObserverOnViewControllerChanged;
			});
		}
	}


	/// <summary>
	/// Reads memory figures from the Mach kernel through P/Invoke, returning 0 when a kernel call
	/// fails.
	/// </summary>
	internal class MemoryHelper
	{
		//https://developer.apple.com/library/mac/documentation/Darwin/Reference/ManPages/man3/mach_task_self.3.html
		static int machTaskSelf;
		struct task_basic_info
		{
			public int suspend_count;
			public int virtual_size;
			public int resident_size;
			public long user_time;
			public long system_time;
			public int policy;
		}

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
		private const int TASK_BASIC_INFO = 4;
		private const int HOST_VM_INFO = 2;

		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int task_info (int target_task, int flavor, ref task_basic_info task_info_out, ref int task_info_outCnt);

		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int mach_task_self ();

		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int mach_host_self ();
		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int host_page_size (int host_priv, out int page_size);
		[DllImport ("/usr/lib/libSystem.dylib")]
		static extern int host_statistics (int host_priv, int flavor, ref vm_statistics host_info, ref int host_info_count);

		/// <summary>
		/// Resident size of this app in bytes.
		/// </summary>
		public static long MemoryUse {
			get {
				// Zero means the task port has not been fetched yet, so it is requested only once
				// and reused afterwards.
				if (machTaskSelf == 0)
					machTaskSelf = mach_task_self ();
				var info = new task_basic_info ();
				// The kernel counts the buffer in 4-byte words, so the struct size in bytes is
				// divided by 4 to tell task_info how much room the buffer has.
				int count = Marshal.SizeOf<task_basic_info> () / 4;
				return task_info (machTaskSelf, TASK_BASIC_INFO, ref info, ref count) == KERN_SUCCESS ? info.resident_size : 0;
			}
		}

		public static long TotalMemory {
			get {
				int host = mach_host_self ();
				int pageSize;
				var stats = new vm_statistics ();
				// Twelve is the number of 4-byte fields in vm_statistics, given in the word count
				// that host_statistics expects.
				int count = 12;
				if (host_page_size (host, out pageSize) != KERN_SUCCESS || host_statistics (host, HOST_VM_INFO, ref stats, ref count) != KERN_SUCCESS)
					return 0;
				// The cast to long before adding keeps the sum from overflowing int. For example,
				// 100000 pages of 16384 bytes gives 1638400000. Pages the kernel counts in fields
				// other than these four are not included.
				return ((long)stats.free_count + stats.active_count + stats.inactive_count + stats.wire_count) * pageSize;
			}
		}
	}

	internal static class Reachability
	{
		public static String HostName;
		private static NetworkReachability adHocWiFiNetworkReachability;
		private static NetworkReachability defaultRouteReachability;
		private static NetworkReachability remoteHostReachability;
		private static EventHandler reachabilityChanged;

		static void OnChange (NetworkReachabilityFlags flags)
		{
			reachabilityChanged?.Invoke (null, EventArgs.Empty);
		}

		public static event EventHandler ReachabilityChanged {
			add {
				// The monitor is created on first subscription and scheduled on the run loop of
				// the thread that subscribes. It is never unscheduled, even when every subscriber
				// leaves.
				if (defaultRouteReachability == null) {
					defaultRouteReachability = new NetworkReachability (new IPAddress (0));
					defaultRouteReachability.SetNotification (OnChange);
					defaultRouteReachability.Schedule (CFRunLoop.Current, CFRunLoop.ModeDefault);
				}
				reachabilityChanged += value;
			}
			remove {
				reachabilityChanged -= value;
			}
		}

		public static NetworkStatus InternetConnectionStatus ()
		{
			NetworkReachabilityFlags flags;
			// Before anyone has subscribed, each call builds a temporary monitor just to read the
			// current flags.
			var reachability = defaultRouteReachability ?? new NetworkReachability (new IPAddress (0));
			// A route that is reachable but still needs a connection to be set up counts as not
			// reachable. Otherwise, for example with Reachable and IsWWAN set, the cellular flag
			// selects the carrier network and its absence selects Wi-Fi.
			if (!reachability.TryGetFlags (out flags) || (flags & NetworkReachabilityFlags.Reachable) == 0 || (flags & NetworkReachabilityFlags.ConnectionRequired) != 0)
				return NetworkStatus.NotReachable;
			return (flags & NetworkReachabilityFlags.IsWWAN) != 0 ? NetworkStatus.ReachableViaCarrierDataNetwork : NetworkStatus.ReachableViaWiFiNetwork;
		}
	}

	internal class PLCrashReporterReadDataException : Exception
	{
		public NSError Error;
		public PLCrashReporterReadDataException (NSError error)
			: base ("The pending crash report could not be read: " + error?.LocalizedDescription)
		{
			Error = error;
		}
	}

	/// <summary>
	/// Wraps the shared crash reporter. The constructor enables it inside
	/// SignalHelper.HookSignalHandling, so the signal handlers in place before it are put back
	/// after it has started.
	/// </summary>
	internal class PLCrashReporterHandler
	{
		readonly PLCrashReporter.PLCrashReporter crashReporter;

		public bool HasPendingCrashReport {
			get {
				return crashReporter.HasPendingCrashReport;

			}
		}
		public byte[] PendingCrashReports {
			get {
				NSError error;
				// A null result means the report could not be loaded. The exception then carries
				// the NSError and skips the purge, so the report stays pending for another
				// attempt.
				var data = crashReporter.LoadPendingCrashReportDataAndReturnError (out error);
				if (data == null)
					throw new PLCrashReporterReadDataException (error);
				// Purging before returning makes each successful read consume the report, so the
				// getter has a side effect and must not be read more than once per report.
				crashReporter.PurgePendingCrashReport ();
				return data.ToArray ();
			}
		}
		public PLCrashReporterHandler ()
		{
			crashReporter = PLCrashReporter.PLCrashReporter.SharedReporter;
			SignalHelper.HookSignalHandling (EnableCrashReporter);
		}
		void EnableCrashReporter ()
		{
			NSError error;
			if (!crashReporter.EnableCrashReporterAndReturnError (out error))
				Console.Error.WriteLine ("Insights: the crash reporter did not start: " + error?.LocalizedDescription);
		}
	}

	internal static class SignalHelper
	{
		[System.Runtime.InteropServices.DllImport ("/usr/lib/libc.dylib", SetLastError = false)]
		public static extern int sigaction (Signal sig, nint action, nint oldAction);

		public enum Signal
		{
			SIGABRT = 6,
			SIGFPE = 8,
			SIGBUS = 10,
			SIGSEGV = 11,
		}

		/// <summary>
		/// Each signal's current handler is read into its own 256-byte unmanaged buffer before the
		/// callback runs. The finally block restores every handler and frees the buffers even if
		/// the callback throws, so handlers the callback installed for these signals are replaced
		/// by the earlier ones.
		/// </summary>
		public static void HookSignalHandling (Action signalHandlingCode)
		{
			var signals = (Signal[])Enum.GetValues (typeof (Signal));
			var saved = signals.Select (s => Marshal.AllocHGlobal (256)).ToArray ();
			for (int i = 0; i < signals.Length; i++)
				sigaction (signals [i], 0, saved [i]);
			try {
				signalHandlingCode ();
			} finally {
				for (int i = 0; i < signals.Length; i++) {
					sigaction (signals [i], saved [i], 0);
					Marshal.FreeHGlobal (saved [i]);
				}
			}
		}

	}

	/// <summary>
	/// Follows only the first page shown when the current view is asked for. It subscribes to
	/// nothing, so it never raises ViewControllerChanged itself.
	/// </summary>
	internal class UIPageViewControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
				handler += value;
			}
			remove {
				handler -= value;
			}
		}

		private EventHandler<UIViewController> handler;

		public bool hasChildren {
			get {
				return false;
			}
		}

		public UIViewController CurrentView {
			get {
				return controller.ViewControllers.FirstOrDefault ();

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return this;

			}
		}

		private readonly UIPageViewController controller;

		public UIPageViewControllerObserver (ref UIPageViewController controller)
		{
			this.controller = controller;
		}

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{
			handler?.Invoke (this, view);
		}
	}

	/// <summary>
	/// Watches the tab bar's selected controller through key-value observing and builds a nested
	/// observer for the selected tab. The nested observer's changes are passed up as this
	/// observer's own.
	/// </summary>
	internal class TabBarControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
				handler += value;
			}
			remove {
				handler -= value;
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;
		private readonly UITabBarController controller;
		private IUIObserver childObserver;

		public bool hasChildren {
			get {
				return childObserver != null;
			}
		}

		public UIViewController CurrentView {
			get {
				// Falls back to the selected controller when there is no child observer or when
				// the child reports no current view.
				return childObserver?.CurrentView ?? controller.SelectedViewController;

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return childObserver;

			}
		}

		public TabBarControllerObserver (ref UITabBarController controller)
		{
			this.controller = controller;
			observer = controller.AddObserver ("selectedViewController", NSKeyValueObservingOptions.New, OnSelectedViewControllerChanged);
			HookUpChildViewChangeEvent (controller.SelectedViewController);
		}

		private void OnSelectedViewControllerChanged (NSObservedChange change)
		{
			// The child observer is rebuilt before the event is raised, so CurrentView already
			// reflects the new tab.
			HookUpChildViewChangeEvent (controller.SelectedViewController);
			OnViewChanged (CurrentView);
		}

		void HookUpChildViewChangeEvent (UIViewController viewController)
		{
			// The old child is disposed before being replaced, which ends its key-value
			// registrations so a tab that is no longer shown stops raising events.
			childObserver?.Dispose ();
			childObserver = viewController == null ? null : UIObserver.ObserverFor (viewController);
			if (childObserver != null)
				childObserver.ViewControllerChanged += ChildObserverViewControllerChanged;
		}

		private void ChildObserverViewControllerChanged (object sender, UIViewController uiViewController)
		{
			OnViewChanged (uiViewController);
		}

		public void Dispose ()
		{
			observer.Dispose ();
			childObserver?.Dispose ();
		}

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{
			handler?.Invoke (this, view);
		}
	}

	/// <summary>
	/// Reports the navigation stack's visible controller each time it changes. It builds no nested
	/// observer, so a container pushed onto the stack is reported as a single controller.
	/// </summary>
	internal class UINavigationControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
				handler += value;
			}
			remove {
				handler -= value;
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;

		public bool hasChildren {
			get {
				return false;
			}
		}

		public UIViewController CurrentView {
			get {
				return controller.VisibleViewController;

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return this;

			}
		}

		private readonly UINavigationController controller;

		public UINavigationControllerObserver (ref UINavigationController controller)
		{
			this.controller = controller;
			observer = controller.AddObserver ("visibleViewController", NSKeyValueObservingOptions.New, OnVisibleViewControllerChanged);
		}

		private void OnVisibleViewControllerChanged (NSObservedChange change)
		{
			OnViewChanged (controller.VisibleViewController);
		}

		public void Dispose ()
		{
			observer.Dispose ();
		}

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{
			handler?.Invoke (this, view);
		}
	}

	/// <summary>
	/// Root of the observer tree that PlatformServices creates. It waits for a key window, then
	/// attaches a UIWindowObserver, and changes from any depth of the tree come through it as one
	/// ViewControllerChanged event.
	/// </summary>
	internal class UIObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
				handler += value;
			}
			remove {
				handler -= value;
			}
		}

		private IUIObserver uiWindowObserver;

		public UIObserver ()
		{
			ObserveStoryBoardUI ();
		}

		void ObserveStoryBoardUI ()
		{
			var application = UIApplication.SharedApplication;
			// Without a shared application, as in a test host, nothing is observed and CurrentView
			// stays null.
			if (application == null)
				return;
			Task.Run (() => {
				// Polls every 50 ms on a pool thread until the app has a key window. The loop
				// never ends if no window ever becomes key.
				while (application.KeyWindow == null)
					Utilities.Sleep (50);
				InvokeOnUIThread (() => {
					var window = application.KeyWindow;
					uiWindowObserver = new UIWindowObserver (ref window);
					uiWindowObserver.ViewControllerChanged += UIWindowObserverOnViewControllerChanged;
					// Raises the view shown at attach time, so the first screen is reported even
					// though no change has happened yet.
					OnViewChanged (uiWindowObserver.CurrentView);
				});
			}).ContinueWith (OnObserveTaskCompleted);
		}

		void UIWindowObserverOnViewControllerChanged (object sender, UIViewController uiViewController)
		{
			OnViewChanged (uiViewController);
		}

		void InvokeOnUIThread (Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread (action);
		}

		public void Dispose ()
		{
			uiWindowObserver?.Dispose ();
		}

		private EventHandler<UIViewController> handler;

		public bool hasChildren {
			get {
				return uiWindowObserver != null;
			}
		}

		public UIViewController CurrentView {
			get {
				return uiWindowObserver?.CurrentView;

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return uiWindowObserver;

			}
		}

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{
			handler?.Invoke (this, view);
		}

		/// <summary>
		/// Containers get an observer that follows their shown child; any other controller is a
		/// leaf.
		/// </summary>
		internal static IUIObserver ObserverFor (UIViewController controller)
		{
			switch (controller) {
			case UINavigationController navigation:
				return new UINavigationControllerObserver (ref navigation);
			case UITabBarController tabs:
				return new TabBarControllerObserver (ref tabs);
			case UISplitViewController split:
				return new UISplitViewControllerObserver (ref split);
			case UIPageViewController pages:
				return new UIPageViewControllerObserver (ref pages);
			default:
				return new UIViewControllerObserver (ref controller);
			}
		}

		void OnObserveTaskCompleted (Task task)
		{
			// Faults in the polling task or in scheduling the UI work are only written to standard
			// error; the app keeps running without view tracking.
			if (task.IsFaulted)
				Console.Error.WriteLine ("Insights: the UI could not be observed: " + task.Exception.InnerException.Message);
		}
	}

	/// <summary>
	/// Follows the last controller of the split view, which is usually the detail pane. The child
	/// is chosen once in the constructor and never rebuilt, because this observer registers no
	/// key-value observer.
	/// </summary>
	internal class UISplitViewControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
				handler += value;
			}
			remove {
				handler -= value;
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;
		private readonly UISplitViewController controller;
		private IUIObserver childObserver;

		public bool hasChildren {
			get {
				return childObserver != null;
			}
		}

		public UIViewController CurrentView {
			get {
				return childObserver?.CurrentView;

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return childObserver;

			}
		}

		public UISplitViewControllerObserver (ref UISplitViewController controller)
		{
			this.controller = controller;
			HookUpChildViewChangeEvent (controller.ViewControllers.LastOrDefault ());
		}

		void HookUpChildViewChangeEvent (UIViewController viewController)
		{
			childObserver?.Dispose ();
			childObserver = viewController == null ? null : UIObserver.ObserverFor (viewController);
			if (childObserver != null)
				childObserver.ViewControllerChanged += ChildObserverViewControllerChanged;
		}

		private void ChildObserverViewControllerChanged (object sender, UIViewController uiViewController)
		{
			OnViewChanged (uiViewController);
		}

		public void Dispose ()
		{
			childObserver?.Dispose ();
		}

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{
			handler?.Invoke (this, view);
		}
	}

	/// <summary>
	/// A leaf that holds the controller it was given and raises no events; CurrentView stays that
	/// controller.
	/// </summary>
	internal class UIViewControllerObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
				handler += value;
			}
			remove {
				handler -= value;
			}
		}

		private EventHandler<UIViewController> handler;

		public bool hasChildren {
			get {
				return false;
			}
		}

		private UIViewController currentView;

		public UIViewController CurrentView {
			get {
				return currentView;

			}
			private set {
				currentView = value;
			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return this;

			}
		}

		public UIViewControllerObserver (ref UIViewController controller)
		{
			CurrentView = controller;
		}

		public void Dispose ()
		{ }

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{
			handler?.Invoke (this, view);
		}
	}

	/// <summary>
	/// Watches the window's root controller through key-value observing and keeps a nested observer
	/// for the current root. A new root disposes the old subtree, builds a new one and reports its
	/// current view.
	/// </summary>
	internal class UIWindowObserver : IUIObserver, IDisposable
	{
		public event EventHandler<UIViewController> ViewControllerChanged {
			add {
				handler += value;
			}
			remove {
				handler -= value;
			}
		}

		private EventHandler<UIViewController> handler;

		private readonly IDisposable observer;
		private readonly UIWindow uiWindow;
		private IUIObserver childObserver;

		public bool hasChildren {
			get {
				return childObserver != null;
			}
		}

		public UIViewController CurrentView {
			get {
				return childObserver?.CurrentView;

			}
		}

		public IUIObserver CurrentUIObserver {
			get {
				return childObserver;

			}
		}

		public UIWindowObserver (ref UIWindow uiWindow)
		{
			this.uiWindow = uiWindow;
			observer = uiWindow.AddObserver ("rootViewController", NSKeyValueObservingOptions.New, OnRootViewControllerChanged);
			HookUpChildViewChangeEvent (uiWindow.RootViewController);
		}

		void OnRootViewControllerChanged (NSObservedChange change)
		{
			HookUpChildViewChangeEvent (uiWindow.RootViewController);
			OnViewChanged (CurrentView);
		}

		void HookUpChildViewChangeEvent (UIViewController viewController)
		{
			childObserver?.Dispose ();
			childObserver = viewController == null ? null : UIObserver.ObserverFor (viewController);
			if (childObserver != null)
				childObserver.ViewControllerChanged += ChildObserverViewControllerChanged;
		}

		private void ChildObserverViewControllerChanged (object sender, UIViewController uiViewController)
		{
			OnViewChanged (uiViewController);
		}

		public void Dispose ()
		{
			observer.Dispose ();
			childObserver?.Dispose ();
		}

		// Allow derived classes to override and control the handler invoke.
		protected virtual void OnViewChanged (UIViewController view)
		{
			handler?.Invoke (this, view);
		}
	}

	/// <summary>
	/// An upload unit that either carries ready-made JSON or builds it lazily from an Envelope.
	/// </summary>
	internal class ApiBlob
	{
		public string DataString {
			get {
				// Serializes the envelope on first read and reuses that string afterwards. A blob
				// built from a string returns it as given, because its envelope is null.
				LazyCacheDataString ();
				return dataStringLazyCached;
			}
		}
		public readonly int ApiRevision;
		private string dataStringLazyCached;
		public readonly string Endpoint;
		[JsonIgnore]
		public readonly long Timestamp;
		/// <summary>
		/// Copied from the envelope and marked to be left out of the JSON; blobs built from a
		/// string keep zero in both.
		/// </summary>
		[JsonIgnore]
		public readonly long InTimestampOrder;

		readonly Envelope envelope;

		public ApiBlob (string endpoint, int apiRevision, string dataString)
		{
			Endpoint = endpoint;
			ApiRevision = apiRevision;
			dataStringLazyCached = dataString;
		}

		public ApiBlob (string endpoint, Envelope dataEnvelope)
		{
			Endpoint = endpoint;
			envelope = dataEnvelope;
			ApiRevision = dataEnvelope.ApiRevision;
			Timestamp = dataEnvelope.Timestamp;
			InTimestampOrder = dataEnvelope.InTimestampOrder;
		}

		public void LazyCacheDataString ()
		{
			if (dataStringLazyCached == null && envelope != null)
				dataStringLazyCached = TinyJson.ToJson (envelope);
		}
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

	/// <summary>
	/// Uploads the journal files that the web layer has written. A single monitor lets only one
	/// upload round run at a time across threads.
	/// </summary>
	internal class CommunicationWorker
	{
		public struct CommunicationResult
		{
			public Exception Exception;
			public Journal QueuedJournal;
		}

		readonly INetworkAvailability networkAvailability;
		readonly IWebPoster webPoster;
		/// <summary>
		/// Milliseconds a new round waits for a running one before giving up with
		/// JournalDidNotFlush.
		/// </summary>
		const int queueWaitTime = 5000;
		public bool IsBusy {
			get {
				return communicationQueued;

			}
		}
		private bool communicationQueued;
		private readonly string apiKey;
		private readonly object sendLock = new object ();

		public CommunicationWorker (string apiKey)
			: this (apiKey, new NetworkAvailability (Device.platformServices.CreateWebPoster ()))
		{ }

		public CommunicationWorker (string apiKey, INetworkAvailability networkAvailability)
			: this (apiKey, networkAvailability, Device.platformServices.CreateWebPoster ())
		{ }

		public CommunicationWorker (string apiKey, INetworkAvailability networkAvailability, IWebPoster webPoster)
		{
			this.apiKey = apiKey;
			this.networkAvailability = networkAvailability;
			this.webPoster = webPoster;
		}

		private void SendData (string data)
		{
			// Strings are encoded as UTF-8 and sent with the default compression type.
			SendData (Encoding.UTF8.GetBytes (data), Strings.DefaultCompressionType);
		}

		private void SendData (byte[] data, CompressionType compressionType)
		{
			webPoster.WebPostBytes (Api.Url (Strings.ApiHost, Api.Collected, apiKey), data, compressionType);
		}

		static readonly Regex emptyJournal;

		static CommunicationWorker ()
		{
			// Matches a journal holding only an empty JSON array, with any whitespace, for example
			// " [ ] ".
			emptyJournal = new Regex ("^\\s*\\[\\s*\\]\\s*$");
		}

		/// <summary>
		/// Closes the open journal and posts every journal of this api key on disk, oldest first.
		/// A journal is deleted once the service has taken it; the first failure stops the round
		/// and leaves that journal and the later ones on disk for the next try.
		/// </summary>
		public CommunicationResult SendJournals (WebApi webApi)
		{
			var result = new CommunicationResult ();
			if (!System.Threading.Monitor.TryEnter (sendLock, queueWaitTime)) {
				result.Exception = new JournalDidNotFlush ("An earlier communication is still running", null);
				return result;
			}
			try {
				// Set only while the monitor is held and cleared in the finally block, so IsBusy
				// is true exactly while a round is running.
				communicationQueued = true;
				// Closing first turns the journal being written into a finished file that this
				// round can upload. The open journal's name is read afterwards and skipped, so a
				// journal that is still being written is never sent.
				webApi.CloseJournal ();
				var listing = Device.platformServices.GetDirectoryListing ();
				var openJournal = webApi.JournalName;
				var journals = JournalManager.QueuedJournals (listing, apiKey).Where (j => j.JournalName != openJournal).ToList ();
				// The network is tested only when something is waiting. A failed test throws, and
				// the catch below records the reason and marks the network inactive.
				if (journals.Count > 0 && !networkAvailability.IsActive && !networkAvailability.TestCommunication (Strings.ApiHost))
					throw new WebPostFailed (networkAvailability.IsActiveReason);
				foreach (var journal in journals) {
					// Records the journal being sent, so if the round stops on this journal the
					// result names it. It is reset to null only after every journal has gone.
					result.QueuedJournal = new Journal (apiKey, journal.JournalName, journal.Timestamp, journal.UniqueKey);
					string data;
					using (var file = Device.platformServices.GetFileReadStream (journal.JournalName))
					using (var stream = journal.JournalName.EndsWith (".gz") ? Device.platformServices.GetCompressedStream (file, CompressionMode.Decompress) : file)
					using (var reader = new StreamReader (stream))
						data = reader.ReadToEnd ();
					// An empty journal is not posted but is still deleted, so it does not come
					// back in later rounds.
					if (!emptyJournal.IsMatch (data))
						SendData (data);
					JournalManager.DeleteJournal (journal.JournalName);
					// Stored in whole seconds since the epoch: 12345678 ms becomes 12345 s.
					networkAvailability.LastCommunicationTime = (int)(Device.platformServices.GetMilliSecondsSinceEpoch () / 1000);
				}
				result.QueuedJournal = null;
			} catch (Exception e) {
				result.Exception = e;
				// Any failure in the round, whether reading, posting or the network test, marks
				// the network inactive, so the next round tests it again before sending.
				networkAvailability.IsActive = false;
			} finally {
				communicationQueued = false;
				System.Threading.Monitor.Exit (sendLock);
			}
			return result;
		}
	}

	internal class InsightsIsNotInitialized : Exception
	{
		public InsightsIsNotInitialized ()
			: base ("Insights.Initialize has not been called")
		{ }
	}

	internal class InvalidInitialization : Exception
	{
		public InvalidInitialization (string message)
			: base (message)
		{ }
	}

	/// <summary>
	/// Holds the client's settings and connects platform events to WebApi and the upload worker.
	/// Methods that record data call CheckInitialized first, return early when collection is
	/// disabled, and then start an upload.
	/// </summary>
	internal class Core
	{
		internal WebApi WebApi;

		private readonly long startupTime;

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
				clientDebugMode = value;
			}
		}
		public string UserIdentity {
			set {
				userIdentity = value;
			}
		}

		private bool initialized;

		public Core ()
		{
			communicationWorkerLock = new object ();
			startupTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
		}

		public bool ForceDataCommunication {
			set {
				// networkAvailability is assigned in Initialize, so this setter can only be used
				// after Initialize.
				networkAvailability.ForceCommunication = value;
			}
		}

		public bool DisableCollection {
			set {
				disableCollection = value;
			}
		}

		public bool DisableDataCommunication {
			set {
				disableDataCommunication = value;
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
		{
			Device.platformServices.LogWarning (arguments.Exception.Message);
		}

		public void Initialize (string clientApiKey)
		{
			SetupPlatformServices ();
			// Platform services are set up before the web poster is created, because
			// CreateWebPoster is called on them.
			var webPoster = Device.platformServices.CreateWebPoster ();
			Initialize (clientApiKey, new WebApi (clientApiKey), new NetworkAvailability (webPoster), webPoster);
		}

		public void Initialize (string apikey, WebApi webApi, INetworkAvailability givenNetworkAvailability, IWebPoster webPoster, bool blockOnStartupCrashes = false)
		{
			// The key is checked before the already-initialized test, so a second call with a bad
			// key still throws. For example, "abc123" passes while "abc-123" and an empty key
			// throw.
			if (string.IsNullOrEmpty (apikey) || !Regex.IsMatch (apikey, "^[A-Za-z0-9]+$"))
				throw new InvalidInitialization ("The api key must be alphanumeric: " + apikey);
			SetupPlatformServices ();
			if (initialized) {
				Device.platformServices.LogWarning ("Insights is already initialized");
				return;
			}
			apiKey = apikey;
			WebApi = webApi;
			networkAvailability = givenNetworkAvailability;
			communicationWorker = new CommunicationWorker (apikey, givenNetworkAvailability, webPoster);
			var platformServices = Device.platformServices;
			platformServices.InternalException += HandleInternalException;
			platformServices.BackgroundStateChange += PlatformServicesOnBackgroundStateChange;
			platformServices.Terminating += PlatformServicesOnTerminating;
			platformServices.NewCrashBlob += OnNewCrashBlob;
			platformServices.NetworkChanged += OnNetworkChanged;
			platformServices.TrackEvent += PlatformServicesOnTrackEvent;
			SetupUnhandledExceptionHandlers ();
			MessageBus.AddListener (MessageBusEvent.SendDeviceInfo, OnMessageBusEvent);
			MessageBus.AddListener (MessageBusEvent.NetworkActive, OnMessageBusEvent);
			// Set before DeviceInfoCheck and Ready. Ready can raise NewCrashBlob synchronously,
			// and ReportCrashBlob would throw InsightsIsNotInitialized if this flag were still
			// false.
			initialized = true;
			DeviceInfoCheck ();
			platformServices.Ready ();
			// When asked to block, pending journals, including a crash found at startup, are sent
			// on the calling thread before Initialize returns; otherwise they go on a background
			// task.
			if (blockOnStartupCrashes)
				communicationWorker.SendJournals (WebApi);
			else
				SendQueuedData ();
		}

		void CheckForPendingCrashReports ()
		{ }

		void SetupUnhandledExceptionHandlers ()
		{
			Device.platformServices.UnhandledException += PlatformServicesOnUnhandledException;
			TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
		}

		void SetupPlatformServices ()
		{
			// Creates the platform services only once, so later calls and injected test services
			// are kept.
			if (!Device.PlatformServiceExists)
				Device.PlatformServices = new PlatformServices ();
		}

		void PlatformServicesOnTrackEvent (object sender, PortableTrackEventArgs portableTrackEventArgs)
		{
			Track (portableTrackEventArgs.Id, portableTrackEventArgs.Data);
		}

		private void OnNetworkChanged (object sender, FuzzyNetworkChangeEventArgs fuzzyNetworkChangeEventArgs)
		{
			networkAvailability.NetworkState = fuzzyNetworkChangeEventArgs.NetworkState;
		}

		void OnNewCrashBlob (object source, PortableCrashBlobEventArgs args)
		{
			ReportCrashBlob (args.Blob, args.Type);
		}

		public void Identify (string uid, string key, string value)
		{
			Identify (uid, new Dictionary<string, string> { { key, value } });
		}

		public void Identify (string uid, IDictionary<string, string> data)
		{
			CheckInitialized ();
			if (disableCollection)
				return;
			UserIdentity = uid;
			WebApi.SubmitIdentifyInformation (uid, data);
			SendQueuedData ();
		}

		public void SanatizeTrackData (ref IDictionary<string, string> data)
		{
			// Builds a new dictionary without the reserved keys and never changes the caller's. A
			// null table becomes an empty dictionary, so the caller always gets back a non-null
			// table.
			var sanitized = new Dictionary<string, string> ();
			if (data != null)
				foreach (var pair in data.Where (p => !Strings.ReservedTrackKeywords.Contains (p.Key)))
					sanitized [pair.Key] = pair.Value;
			data = sanitized;
		}

		void Track (string uid, string key, string value)
		{
			Track (uid, new Dictionary<string, string> { { key, value } });
		}

		public void Track (string uid, IDictionary<string, string> table = null)
		{
			CheckInitialized ();
			if (disableCollection)
				return;
			SanatizeTrackData (ref table);
			WebApi.SubmitTrackInformation (uid, table);
			SendQueuedData ();
		}


		public void SubmitException (Exception exception = null, Insights.Severity warningLevel = Insights.Severity.Warning)
		{
			CheckInitialized ();
			if (disableCollection)
				return;
			WebApi.SubmitException (exception, warningLevel, Strings.HandledExceptionNote);
			SendQueuedData ();
		}

		public void SubmitException (Exception exception, IDictionary extraData, Insights.Severity warningLevel = Insights.Severity.Warning)
		{
			// Extra entries are copied into exception.Data and overwrite existing keys of the same
			// name. With a null exception nothing is copied, but it is still submitted.
			if (exception != null && extraData != null)
				foreach (DictionaryEntry entry in extraData)
					exception.Data [entry.Key] = entry.Value;
			SubmitException (exception, warningLevel);
		}

		public void SubmitException (Exception exception, string key, string value, Insights.Severity warningLevel = Insights.Severity.Warning)
		{
			SubmitException (exception, new Dictionary<string, string> { { key, value } }, warningLevel);
		}

		public void ReportCrashBlob (byte[] blob, string type)
		{
			CheckInitialized ();
			// Runs even when collection is disabled, so crash reports found at startup are still
			// recorded.
			WebApi.SubmitCrashBlob (blob, type);
			SendQueuedData ();
		}

		void OnBackgroundStateChange (bool backgroundState)
		{
			// Only entering the background starts an upload; returning to the foreground does
			// nothing.
			if (backgroundState)
				SendQueuedData ();
		}

		void OnTerminating ()
		{
			if (!disableDataCommunication)
				OnCommunicationTaskCompleted (Task.FromResult (communicationWorker.SendJournals (WebApi)));
		}

		void DeviceInfoCheck ()
		{
			if (!disableCollection)
				WebApi.SubmitDeviceInfo (new DeviceInfo (userIdentity) { DeviceInfoData = Device.platformServices.GetDeviceInfoData () });
		}

		internal void OnUnhandledException (Exception exception)
		{
			// Recorded as Critical and then flushed synchronously, so the report is sent before
			// the process ends.
			WebApi.SubmitException (exception, Insights.Severity.Critical, Strings.UnhandledExceptionNote);
			OnTerminating ();
		}

		void PlatformServicesOnUnhandledException (object sender, PortableUnhandledExceptionEventArgs portableUnhandledExceptionEventArgs)
		{
			OnUnhandledException (portableUnhandledExceptionEventArgs.Exception);
		}

		void TaskSchedulerOnUnobservedTaskException (object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
		{
			WebApi.SubmitException (unobservedTaskExceptionEventArgs.Exception, Insights.Severity.Error, Strings.UnhandledExceptionNote);
			SendQueuedData ();
		}

		void OnMessageBusEvent (MessageBusEvent name, object data)
		{
			if (name == MessageBusEvent.SendDeviceInfo)
				DeviceInfoCheck ();
			SendQueuedData ();
		}

		void OnCommunicationTaskCompleted (Task task)
		{
			// Expects the antecedent task from SendJournals; SendJournals catches its own
			// exceptions, so failures arrive in the result instead of as a faulted task.
			var result = ((Task<CommunicationWorker.CommunicationResult>)task).Result;
			if (result.Exception != null)
				Device.platformServices.LogWarning ("the journal stays on disk for the next try: " + result.Exception.Message);
		}

		void PlatformServicesOnBackgroundStateChange (object sender, BackgroundedChangedEventArgs change)
		{
			OnBackgroundStateChange (change.Backgrounded);
		}

		void PlatformServicesOnTerminating (object source, EventArgs args)
		{
			OnTerminating ();
		}

		void OnCheckTaskCompleted (Task task)
		{ }

		void CheckInitialized ()
		{
			if (!initialized)
				throw new InsightsIsNotInitialized ();
		}

		/// <summary>
		/// Waits for the communication started last, for a test that reads what the service received.
		/// </summary>
		internal void WaitForCommunication ()
		{
			// Waits while a run is queued or the last started task is unfinished, checking at most
			// once a second.
			while (communicationQueued || communicationTask != null && !communicationTask.IsCompleted)
				(communicationTask ?? Task.Delay (10)).Wait (1000);
		}

		void SendQueuedData ()
		{
			if (disableDataCommunication)
				return;
			// Calls made before the queued task starts are merged into it. The task clears the
			// flag as its first step, so a call made during an upload queues one more run, which
			// then waits on the worker's lock.
			lock (communicationWorkerLock) {
				if (communicationQueued)
					return;
				communicationQueued = true;
			}
			communicationTask = Task.Run (() => {
				lock (communicationWorkerLock)
					communicationQueued = false;
				return communicationWorker.SendJournals (WebApi);
			}).ContinueWith (task => OnCommunicationTaskCompleted (task));
		}
	}

	/// <summary>
	/// A stopwatch for debug mode whose operations do nothing and whose elapsed time is always 0.
	/// </summary>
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

	/// <summary>
	/// A poster for debug mode that sends nothing. TestPing answers from the two flags, so tests
	/// can simulate a successful ping or a request for device info.
	/// </summary>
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

		public IDictionary<string, string> TestPing (string host)
		{
			var reply = new Dictionary<string, string> ();
			// Each flag adds its reply key with an empty value; with both flags false the reply is
			// empty.
			if (ShouldReturnPingTrue)
				reply [Strings.PingOkayReply] = "";
			if (ShouldReturnNewDeviceInfoRequest)
				reply [Strings.PingRequestDeviceInfoReply] = "";
			return reply;
		}
	}

	/// <summary>
	/// An exception processor for debug mode that reports no stack trace, no extra data and an
	/// empty list of logs.
	/// </summary>
	internal class DebugModeExceptionProcessor : IExceptionProcessor
	{
		public DebugModeExceptionProcessor ()
		{ }

		public string GetStackTrace (Exception exception)
		{
			return null;
		}

		public IDictionary GatherExtraDataForException (Exception exception)
		{
			return null;
		}

		public IEnumerable<Log> GatherLogs ()
		{
			return new Log[0];
		}
	}
}
