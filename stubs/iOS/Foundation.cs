// Stand-in for Xamarin.iOS's Foundation namespace: objects, strings, dictionaries, user defaults, notifications, timers and the bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using IOSHost;

namespace Foundation
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute ()
		{
		}

		public RegisterAttribute (string name)
		{
			Name = name;
		}

		/// <summary>
		/// The isWrapper argument is dropped here, while Xamarin.iOS keeps it in the attribute's
		/// IsWrapper property.
		/// </summary>
		public RegisterAttribute (string name, bool isWrapper)
		{
			Name = name;
		}

		public string Name { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute ()
		{
		}

		public ExportAttribute (string selector)
		{
			Selector = selector;
		}

		public string Selector { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method)]
	public class ActionAttribute : ExportAttribute
	{
		public ActionAttribute ()
		{
		}

		public ActionAttribute (string selector) : base (selector)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class OutletAttribute : ExportAttribute
	{
		public OutletAttribute ()
		{
		}

		public OutletAttribute (string name) : base (name)
		{
		}
	}

	public class NSObject : IDisposable
	{
		public NSObject ()
		{
		}

		public NSObject (IntPtr handle)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; protected set; }

		public virtual string Description => GetType ().Name;

		public virtual void AwakeFromNib ()
		{
		}

		public void InvokeOnMainThread (Action action) => MainLoop.Send (action);

		/// <summary>Calls the method exported under the selector's name after the delay, on the main loop.</summary>
		public void PerformSelector (ObjCRuntime.Selector selector, NSObject withObject, double afterDelay) => NSTimer.CreateScheduledTimer (afterDelay, false, _ => selector.Send (this, withObject));

		readonly List<KeyValuePair<string, Action<NSObservedChange>>> keyValueObservers = new List<KeyValuePair<string, Action<NSObservedChange>>> ();

		/// <summary>
		/// The options are ignored, and observers run only when DidChangeValue is called. Real
		/// key-value observing fires by itself when the property changes and passes the new and old
		/// values in the change, which is always empty in this stub.
		/// </summary>
		public IDisposable AddObserver (string key, NSKeyValueObservingOptions options, Action<NSObservedChange> observer)
		{
			var entry = new KeyValuePair<string, Action<NSObservedChange>> (key, observer);
			lock (keyValueObservers)
				keyValueObservers.Add (entry);
			return new Unsubscriber (() => {
				lock (keyValueObservers)
					keyValueObservers.Remove (entry);
			});
		}

		public void DidChangeValue (string forKey)
		{
			KeyValuePair<string, Action<NSObservedChange>>[] matching;
			lock (keyValueObservers)
				matching = keyValueObservers.Where (o => o.Key == forKey).ToArray ();
			foreach (var o in matching)
				o.Value (new NSObservedChange ());
		}

		class Unsubscriber : IDisposable
		{
			readonly Action action;

			public Unsubscriber (Action action)
			{
				this.action = action;
			}

			public void Dispose () => action ();
		}

		public void BeginInvokeOnMainThread (Action action) => MainLoop.Post (action);

		public void InvokeInBackground (Action action) => System.Threading.Tasks.Task.Run (action);

		/// <summary>
		/// Nothing native is let go here, unlike Xamarin.iOS, where disposing releases the
		/// Objective-C object behind Handle.
		/// </summary>
		public void Dispose ()
		{
			Dispose (true);
		}

		protected virtual void Dispose (bool disposing)
		{
		}
	}

	public class NSString : NSObject
	{
		readonly string value;

		public NSString (string value)
		{
			this.value = value;
		}

		public static explicit operator NSString (string value) => value == null ? null : new NSString (value);

		public static implicit operator string (NSString value) => value?.value;

		public override string ToString () => value;

		/// <summary>
		/// The encoding argument is ignored, and the bytes are always read as UTF-8.
		/// </summary>
		public static NSString FromData (NSData data, NSStringEncoding encoding) => new NSString (System.Text.Encoding.UTF8.GetString (data.ToArray ()));

		public override bool Equals (object obj) => obj is NSString other && other.value == value;

		public override int GetHashCode () => value?.GetHashCode () ?? 0;
	}

	[Flags]
	public enum NSKeyValueObservingOptions : ulong
	{
		New = 1,
		Old = 2,
	}

	public class NSObservedChange
	{
		internal NSObservedChange ()
		{
		}
	}

	public class NSUuid : NSObject
	{
		readonly string value;

		public NSUuid (string value)
		{
			this.value = value;
		}

		public string AsString () => value;
	}

	public class NSNumber : NSObject
	{
		/// <summary>
		/// Every number is kept as a double, unlike NSNumber, which keeps the integer it was made
		/// from. So Int32Value truncates toward zero (2.9 gives 2), and longs beyond 2^53 lose
		/// precision.
		/// </summary>
		readonly double value;

		public NSNumber (double value)
		{
			this.value = value;
		}

		public static implicit operator NSNumber (int value) => new NSNumber (value);

		public static implicit operator NSNumber (long value) => new NSNumber (value);

		public int Int32Value => (int)value;

		public static NSNumber FromInt32 (int value) => new NSNumber (value);

		public override string ToString () => value.ToString (System.Globalization.CultureInfo.InvariantCulture);

		public override bool Equals (object obj) => obj is NSNumber other && other.value == value;

		public override int GetHashCode () => value.GetHashCode ();
	}

	public class NSData : NSObject
	{
		readonly byte[] bytes;

		public NSData (byte[] bytes)
		{
			this.bytes = bytes;
		}

		public static NSData FromArray (byte[] bytes) => new NSData (bytes);

		public static NSData FromFile (string path) => File.Exists (path) ? new NSData (File.ReadAllBytes (path)) : null;

		public static NSData FromStream (Stream stream)
		{
			var copy = new MemoryStream ();
			stream.CopyTo (copy);
			return new NSData (copy.ToArray ());
		}

		/// <summary>
		/// The options are ignored, error is always null and the result is always true. A failed
		/// write throws from File.WriteAllBytes, where NSData returns false and fills in the error.
		/// </summary>
		public bool Save (string file, NSDataWritingOptions options, out NSError error)
		{
			File.WriteAllBytes (file, bytes);
			error = null;
			return true;
		}

		public static NSData FromString (string s) => new NSData (System.Text.Encoding.UTF8.GetBytes (s));

		public static NSData FromUrl (NSUrl url) => url.Path != null && File.Exists (url.Path) ? new NSData (File.ReadAllBytes (url.Path)) : null;

		public byte[] ToArray () => (byte[])bytes.Clone ();

		public nuint Length => (nuint)bytes.Length;

		public System.IO.Stream AsStream () => new System.IO.MemoryStream (bytes, false);
	}

	public enum NSDataWritingOptions : ulong
	{
		Atomic = 1,
	}

	public class NSError : NSObject
	{
		public NSError (NSString domain, nint code)
		{
			Domain = domain;
			Code = code;
		}

		public string Domain { get; }

		public nint Code { get; }

		/// <summary>
		/// This is just the domain and the code joined by a space, not the readable sentence iOS
		/// builds.
		/// </summary>
		public string LocalizedDescription => Domain + " " + Code;

		public string DebugDescription => LocalizedDescription;
	}

	public class NSErrorException : Exception
	{
		public NSErrorException (NSError error) : base (error.LocalizedDescription)
		{
			Error = error;
		}

		public NSError Error { get; }
	}

	public class NSUrl : NSObject
	{
		/// <summary>
		/// Path stays null for URLs made this way, since only FromFilename sets it, while NSUrl
		/// parses the path out of any URL. Host goes through System.Uri, which throws on a relative
		/// string where NSUrl gives null.
		/// </summary>
		public NSUrl (string url)
		{
			AbsoluteString = url;
		}

		public string AbsoluteString { get; }

		public string Host => new Uri (AbsoluteString).Host;

		public string Path { get; private set; }

		public static NSUrl FromString (string url) => url == null ? null : new NSUrl (url);

		public static NSUrl FromFilename (string path) => new NSUrl ("file://" + path) { Path = path };

		public override string ToString () => AbsoluteString;

		public static implicit operator NSUrl (Uri uri) => new NSUrl (uri.OriginalString);
	}

	public class NSDictionary : NSObject
	{
		protected readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject> ();

		public NSDictionary ()
		{
		}

		public NSDictionary (object key, object value, params object[] more)
		{
			items[FromObject (key)] = FromObject (value);
			for (int i = 0; i + 1 < more.Length; i += 2)
				items[FromObject (more[i])] = FromObject (more[i + 1]);
		}

		public static NSDictionary FromObjectsAndKeys (object[] objects, object[] keys)
		{
			var d = new NSDictionary ();
			for (int i = 0; i < keys.Length; i++)
				d.items[FromObject (keys[i])] = FromObject (objects[i]);
			return d;
		}

		internal static NSObject FromObject (object o)
		{
			switch (o) {
			case null:
				return null;
			case NSObject n:
				return n;
			case string s:
				return new NSString (s);
			case int i:
				return new NSNumber (i);
			case long l:
				return new NSNumber (l);
			case double d:
				return new NSNumber (d);
			case float f:
				return new NSNumber (f);
			case bool b:
				return new NSNumber (b ? 1 : 0);
			case object[] a:
				return new NSArray (a.Select (FromObject).ToArray ());
			default:
				return new NSString (o.ToString ());
			}
		}

		public NSObject this[NSObject key] {
			get {
				NSObject v;
				return key != null && items.TryGetValue (key, out v) ? v : null;
			}
		}

		public NSObject this[string key] => this[(NSObject)new NSString (key)];

		public NSObject this[NSString key] => this[(NSObject)key];

		public NSObject ObjectForKey (NSObject key) => this[key];

		public NSObject[] Keys => items.Keys.ToArray ();

		public NSObject[] Values => items.Values.ToArray ();

		public nuint Count => (nuint)items.Count;

		public bool ContainsKey (NSObject key) => items.ContainsKey (key);
	}

	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary ()
		{
		}

		public new NSObject this[NSObject key] {
			get { return base[key]; }
			set { items[key] = value; }
		}

		public void SetValueForKey (NSObject value, NSString key) => items[key] = value;

		public void Add (NSObject key, NSObject value) => items[key] = value;
	}

	public class NSArray : NSObject
	{
		readonly NSObject[] items;

		public NSArray (NSObject[] items)
		{
			this.items = items;
		}

		public nuint Count => (nuint)items.Length;

		public NSObject this[nuint index] => items[(int)index];
	}

	public class NSNotification : NSObject
	{
		internal NSNotification (string name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo;
		}

		public string Name { get; }

		public NSObject Object { get; }

		public NSDictionary UserInfo { get; }
	}

	public class NSNotificationEventArgs : EventArgs
	{
		public NSNotificationEventArgs (NSNotification notification)
		{
			Notification = notification;
		}

		public NSNotification Notification { get; }
	}

	public class NSNotificationCenter : NSObject
	{
		class Observer : NSObject
		{
			public string Name;
			public Action<NSNotification> Handler;
		}

		readonly List<Observer> observers = new List<Observer> ();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify)
		{
			var o = new Observer { Name = aName, Handler = notify };
			lock (observers)
				observers.Add (o);
			return o;
		}

		/// <summary>
		/// fromObject is ignored, so the handler gets this name's notifications from every sender,
		/// while iOS delivers only those posted by that object.
		/// </summary>
		public NSObject AddObserver (NSString aName, Action<NSNotification> notify, NSObject fromObject) => AddObserver (aName, notify);

		public NSObject AddObserver (string aName, Action<NSNotification> notify) => AddObserver (new NSString (aName), notify);

		public void RemoveObserver (NSObject observer)
		{
			lock (observers)
				observers.RemoveAll (o => o == observer);
		}

		public void PostNotificationName (string name, NSObject obj) => Post (new NSNotification (name, obj, null));

		public void PostNotificationName (string name, NSObject obj, NSDictionary userInfo) => Post (new NSNotification (name, obj, userInfo));

		public void PostNotification (NSNotification notification) => Post (notification);

		void Post (NSNotification n)
		{
			Observer[] matching;
			lock (observers)
				matching = observers.Where (o => o.Name == null || o.Name == n.Name).ToArray ();
			foreach (var o in matching)
				o.Handler (n);
		}
	}

	public partial class NSTimer : NSObject
	{
		readonly Action<NSTimer> action;
		readonly double interval;
		readonly bool repeats;

		NSTimer (double interval, bool repeats, Action<NSTimer> action)
		{
			this.interval = interval;
			this.repeats = repeats;
			this.action = action;
			FireAt = MainLoop.Now + interval;
			IsValid = true;
		}

		internal double FireAt { get; private set; }

		public bool IsValid { get; private set; }

		public static NSTimer CreateScheduledTimer (double seconds, bool repeats, Action<NSTimer> block)
		{
			var t = new NSTimer (seconds, repeats, block);
			MainLoop.AddTimer (t);
			return t;
		}

		public static NSTimer CreateScheduledTimer (TimeSpan when, Action<NSTimer> block) => CreateScheduledTimer (when.TotalSeconds, false, block);

		public static NSTimer CreateRepeatingScheduledTimer (double seconds, Action<NSTimer> block) => CreateScheduledTimer (seconds, true, block);

		/// <summary>
		/// The next firing moves to the date.
		/// </summary>
		public NSDate FireDate {
			set { FireAt = MainLoop.Now + value.SecondsSinceReferenceDate - NSDate.Now.SecondsSinceReferenceDate; }
		}

		public static NSTimer CreateRepeatingScheduledTimer (TimeSpan when, Action<NSTimer> block) => CreateScheduledTimer (when.TotalSeconds, true, block);

		internal void Fire ()
		{
			if (repeats)
				FireAt = MainLoop.Now + Math.Max (interval, 0.001);
			else
				Invalidate ();
			action (this);
		}

		public void Invalidate ()
		{
			IsValid = false;
			MainLoop.RemoveTimer (this);
		}
	}

	/// <summary>
	/// The app's bundle is the folder the program runs from.
	/// </summary>
	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle ();

		/// <summary>
		/// The app has no Localizable.strings: the value the code gives, or the key when that is empty.
		/// </summary>
		public string LocalizedString (string key, string value) => string.IsNullOrEmpty (value) ? key : value;

		public string BundlePath => AppContext.BaseDirectory.TrimEnd ('/');

		public string ResourcePath => BundlePath;

		public string PathForResource (string name, string ofType)
		{
			var path = Path.Combine (BundlePath, string.IsNullOrEmpty (ofType) ? name : name + "." + ofType);
			return File.Exists (path) ? path : null;
		}

		public string PathForResource (string name, string ofType, string inDirectory) => PathForResource (Path.Combine (Path.GetRelativePath (BundlePath, inDirectory), name), ofType);

		public NSUrl BundleUrl => NSUrl.FromFilename (BundlePath);

		public NSObject ObjectForInfoDictionary (string key) => InfoDictionary[key];

		public NSUrl AppStoreReceiptUrl => NSUrl.FromFilename (StoreKit.SKPaymentQueue.ReceiptPath);

		NSDictionary info;

		public NSDictionary InfoDictionary => info ?? (info = PropertyList.Read (Path.Combine (BundlePath, "Info.plist")));
	}

	/// <summary>
	/// Values persist as JSON in the app's Library/Preferences folder.
	/// </summary>
	public class NSUserDefaults : NSObject
	{
		readonly Dictionary<string, JsonElement> values;
		readonly string file;

		NSUserDefaults (string file)
		{
			this.file = file;
			values = File.Exists (file)
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (file))
				: new Dictionary<string, JsonElement> ();
		}

		static NSUserDefaults standard;

		public static NSUserDefaults StandardUserDefaults => standard ?? (standard = new NSUserDefaults (Path.Combine (AppContainer.Library, "Preferences", "defaults.json")));

		JsonElement? Get (string key)
		{
			lock (values)
				return values.TryGetValue (key, out var v) ? v : (JsonElement?)null;
		}

		void Put (string key, object value)
		{
			lock (values) {
				values[key] = JsonSerializer.SerializeToElement (value);
				Save ();
			}
		}

		void Save ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (file));
			File.WriteAllText (file, JsonSerializer.Serialize (values));
		}

		/// <summary>
		/// Only stored strings come back. A stored number gives null here, where NSUserDefaults
		/// returns the number's text.
		/// </summary>
		public string StringForKey (string key)
		{
			var v = Get (key);
			return v?.ValueKind == JsonValueKind.String ? v.Value.GetString () : null;
		}

		/// <summary>
		/// AppleLanguages, the preferred languages, is the machine's UI language (else "en") until the app sets it.
		/// </summary>
		public string[] StringArrayForKey (string key)
		{
			var v = Get (key);
			if (v?.ValueKind == JsonValueKind.Array)
				return v.Value.EnumerateArray ().Select (e => e.GetString ()).ToArray ();
			var language = System.Globalization.CultureInfo.CurrentUICulture.Name;
			return key == "AppleLanguages" ? new[] { language.Length > 0 ? language : "en" } : null;
		}

		public bool BoolForKey (string key)
		{
			var v = Get (key);
			return v?.ValueKind == JsonValueKind.True || (v?.ValueKind == JsonValueKind.Number && v.Value.GetDouble () != 0);
		}

		public nint IntForKey (string key)
		{
			var v = Get (key);
			return v?.ValueKind == JsonValueKind.Number ? (nint)v.Value.GetDouble () : 0;
		}

		public double DoubleForKey (string key)
		{
			var v = Get (key);
			return v?.ValueKind == JsonValueKind.Number ? v.Value.GetDouble () : 0;
		}

		public void SetString (string value, string key) => Put (key, value);

		public void SetBool (bool value, string key) => Put (key, value);

		public void SetInt (nint value, string key) => Put (key, (long)value);

		public void SetDouble (double value, string key) => Put (key, value);

		public void RemoveObject (string key)
		{
			lock (values) {
				values.Remove (key);
				Save ();
			}
		}

		public bool Synchronize ()
		{
			lock (values)
				Save ();
			return true;
		}
	}
}

namespace Foundation
{
	public enum NSSearchPathDirectory : ulong
	{
		LibraryDirectory = 5,
		DocumentDirectory = 9,
		CachesDirectory = 13,
	}

	public enum NSSearchPathDomain : ulong
	{
		User = 1,
	}

	/// <summary>
	/// The app's Documents, Library and Caches folders inside its data folder.
	/// </summary>
	public static class NSSearchPath
	{
		public static string[] GetDirectories (NSSearchPathDirectory directory, NSSearchPathDomain domainMask, bool expandTilde = true)
		{
			switch (directory) {
			case NSSearchPathDirectory.DocumentDirectory:
				return new[] { AppContainer.Documents };
			case NSSearchPathDirectory.CachesDirectory:
				var caches = Path.Combine (AppContainer.Library, "Caches");
				Directory.CreateDirectory (caches);
				return new[] { caches };
			default:
				return new[] { AppContainer.Library };
			}
		}
	}
}

namespace Foundation
{
	public enum NSStringEncoding : ulong
	{
		UTF8 = 4,
	}

	public class NSDecimalNumber : NSNumber
	{
		readonly string text;

		public NSDecimalNumber (string text) : base (double.Parse (text, System.Globalization.CultureInfo.InvariantCulture))
		{
			this.text = text;
		}

		public override string ToString () => text;
	}

	public class NSLocale : NSObject
	{
		public NSLocale (string identifier)
		{
			LocaleIdentifier = identifier;
		}

		public string LocaleIdentifier { get; }

		/// <summary>
		/// The country is everything after the first underscore, or the whole identifier when it
		/// has none.
		/// </summary>
		public string CountryCode => LocaleIdentifier.Substring (LocaleIdentifier.IndexOf ('_') + 1);

		/// <summary>
		/// The currency code and symbol are fixed whatever the identifier, unlike NSLocale, which
		/// takes the currency from the locale.
		/// </summary>
		public string CurrencyCode => "USD";

		public string CurrencySymbol => "$";
	}
}
