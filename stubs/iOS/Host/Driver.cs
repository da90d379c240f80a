// Stand-in for a person at the phone: reads commands from standard input and prints each screen the app shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CoreGraphics;
using Foundation;
using UIKit;

namespace IOSHost
{
	static class Driver
	{
		public static void Run (UIApplication app)
		{
			try {
				var launchPush = Environment.GetEnvironmentVariable ("LAUNCH_PUSH");
				app.Delegate.FinishedLaunching (app, launchPush == null ? null : new NSDictionary (UIApplication.LaunchOptionsRemoteNotificationKey, Notification (launchPush.Split (' ', StringSplitOptions.RemoveEmptyEntries))));
				app.Delegate.OnActivated (app);
				Settle (app);
				Print (app);
				string line;
				while ((line = Console.In.ReadLine ()) != null) {
					line = line.Trim ();
					if (line.Length == 0)
						continue;
					Console.WriteLine ("> " + line);
					Execute (app, line);
					Settle (app);
					Print (app);
				}
				app.Delegate.WillTerminate (app);
				NSNotificationCenter.DefaultCenter.PostNotificationName (UIApplication.WillTerminateNotification, null);
				MainLoop.RunUntilIdle ();
			} catch (Exception e) {
				Console.Out.Flush ();
				Console.Error.WriteLine ("crash: " + e);
				Console.Error.Flush ();
				Environment.Exit (1);
			}
			Console.Out.Flush ();
		}

		/// <summary>
		/// Runs the main loop until it is idle and the tables on screen have asked for their rows.
		/// </summary>
		static void Settle (UIApplication app)
		{
			for (int pass = 0; pass < 10; pass++) {
				MainLoop.RunUntilIdle ();
				var top = Top (app);
				var tables = top == null ? new List<UITableView> () : Visible (top.View).OfType<UITableView> ().Where (t => t.NeedsLoad).ToList ();
				if (tables.Count == 0)
					return;
				foreach (var t in tables)
					t.Load ();
			}
		}

		static UIViewController Top (UIApplication app)
		{
			var c = app.KeyWindow?.RootViewController;
			while (c != null) {
				if (c.PresentedViewController != null && !(c.PresentedViewController is UIAlertController))
					c = c.PresentedViewController;
				else if (c.VisibleChild != null)
					c = c.VisibleChild;
				else
					break;
			}
			return c;
		}

		static void Execute (UIApplication app, string line)
		{
			var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			var top = Top (app);
			var rest = words.Length > 1 ? line.Substring (line.IndexOf (' ') + 1) : "";
			switch (words[0]) {
			case "tap":
				Tap (top, rest);
				break;
			case "type":
				var field = Find (top, words[1]) as UITextField;
				if (field == null) {
					Console.WriteLine ("no text field " + words[1]);
					break;
				}
				// Typing sets the whole text in one step and sends EditingChanged and
				// EditingDidEnd together. A keyboard on a phone sends EditingDidBegin first and an
				// EditingChanged for each character.
				field.Text = words.Length > 2 ? rest.Substring (rest.IndexOf (' ') + 1) : "";
				field.SendActionForControlEvents (UIControlEvent.EditingChanged | UIControlEvent.EditingDidEnd);
				break;
			case "drag":
				var view = Find (top, words[1]);
				if (view == null || words.Length < 6) {
					Console.WriteLine ("no view " + words[1]);
					break;
				}
				var n = words.Skip (2).Select (w => double.Parse (w, System.Globalization.CultureInfo.InvariantCulture)).ToArray ();
				// A drag is one begin, one move straight to the end point and one end there, while
				// a finger on a phone gives many moves in between.
				view.TouchesBegan (new NSSet (new UITouch (view, new CGPoint (n[0], n[1]))), new UIEvent ());
				view.TouchesMoved (new NSSet (new UITouch (view, new CGPoint (n[2], n[3]))), new UIEvent ());
				view.TouchesEnded (new NSSet (new UITouch (view, new CGPoint (n[2], n[3]))), new UIEvent ());
				break;
			case "row":
				var rowTable = words.Length > 3 ? Find (top, words[1]) as UITableView : Visible (top.View).OfType<UITableView> ().FirstOrDefault ();
				var path = words.Length > 3 ? words.Skip (2) : words.Skip (1);
				if (rowTable == null || words.Length < 3) {
					Console.WriteLine ("no table " + (words.Length > 3 ? words[1] : ""));
					break;
				}
				rowTable.Load ();
				var indexPath = NSIndexPath.FromRowSection (int.Parse (path.ElementAt (1)), int.Parse (path.ElementAt (0)));
				if (rowTable.CellAt (indexPath) == null)
					Console.WriteLine ("no row " + string.Join (" ", path));
				else if (!TakesTouches (rowTable))
					Console.WriteLine ("not taking touches: " + line);
				else
					rowTable.Touch (indexPath);
				break;
			case "alert":
				var alert = ShownAlerts.All.LastOrDefault ();
				if (alert == null)
					Console.WriteLine ("no alert");
				else
					alert.Choose (int.Parse (words[1]));
				break;
			case "back":
				if (top.PresentingViewController != null)
					top.DismissViewController (true, null);
				else
					top.NavigationController?.PopViewController (true);
				break;
			case "wait":
				MainLoop.RunFor (int.Parse (words[1]));
				break;
			case "network":
				SystemConfiguration.NetworkReachability.Set (words.Length > 1 && words[1] == "on");
				break;
			case "screen":
				break;
			case "pay":
				StoreKit.SKPaymentQueue.Pay (rest);
				break;
			case "background":
				app.Delegate.OnResignActivation (app);
				NSNotificationCenter.DefaultCenter.PostNotificationName (UIApplication.WillResignActiveNotification, null);
				app.Delegate.DidEnterBackground (app);
				NSNotificationCenter.DefaultCenter.PostNotificationName (UIApplication.DidEnterBackgroundNotification, null);
				break;
			case "foreground":
				app.Delegate.WillEnterForeground (app);
				NSNotificationCenter.DefaultCenter.PostNotificationName (UIApplication.WillEnterForegroundNotification, null);
				app.Delegate.OnActivated (app);
				NSNotificationCenter.DefaultCenter.PostNotificationName (UIApplication.DidBecomeActiveNotification, null);
				break;
			case "push":
				if (!app.IsRegisteredForRemoteNotifications) {
					Console.WriteLine ("not registered for push");
					break;
				}
				var badge = words.FirstOrDefault (w => w.StartsWith ("badge="));
				if (badge != null)
					app.ApplicationIconBadgeNumber = int.Parse (badge.Substring (6));
				app.Delegate.ReceivedRemoteNotification (app, Notification (words.Skip (1)));
				break;
			default:
				Console.WriteLine ("unknown command " + words[0]);
				break;
			}
		}

		/// <summary>
		/// A push's user info from K=V pairs.
		/// </summary>
		static NSDictionary Notification (IEnumerable<string> pairs)
		{
			var kv = pairs.Select (p => p.Split ('=', 2)).ToList ();
			return NSDictionary.FromObjectsAndKeys (kv.Select (p => (object)p[p.Length - 1]).ToArray (), kv.Select (p => (object)p[0]).ToArray ());
		}

		static void Tap (UIViewController top, string target)
		{
			for (var t = top.GetType (); t != null && t != typeof (NSObject); t = t.BaseType) {
				foreach (var m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var export = m.GetCustomAttribute<ExportAttribute> ();
					if (export != null && export.Selector == target) {
						// The exported method is called directly, with null for its one argument.
						// An action that reads its sender therefore gets null rather than the
						// control a real tap would pass.
						m.Invoke (top, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? new object[0] : new object[] { null }, null);
						return;
					}
				}
			}
			var bar = Bars (top).FirstOrDefault (b => BarTitle (b) == target);
			if (bar?.CustomView is UIControl custom) {
				custom.SendActionForControlEvents (UIControlEvent.TouchUpInside);
				return;
			}
			if (bar != null) {
				bar.Click ();
				return;
			}
			var tabs = TabBar ();
			var tab = tabs == null || tabs.TabBar.Hidden ? -1 : Array.FindIndex (tabs.ViewControllers, c => c.TabBarItem.Title == target);
			if (tab >= 0) {
				tabs.SelectedIndex = tab;
				return;
			}
			var words = target.Split (' ');
			var view = words.Length == 3 && int.TryParse (words[0], out var section) && int.TryParse (words[1], out var row)
				? InRow (top, section, row, words[2])
				: Find (top, target);
			// A tapped control gets only TouchUpInside, without the TouchDown a real touch sends
			// before it.
			if (view != null && !TakesTouches (view))
				Console.WriteLine ("not taking touches: " + target);
			else if (view is UIControl control)
				control.SendActionForControlEvents (UIControlEvent.TouchUpInside);
			else if (view != null && view.GestureRecognizers.OfType<UITapGestureRecognizer> ().Any ())
				foreach (var g in view.GestureRecognizers.OfType<UITapGestureRecognizer> ())
					g.Handler ();
			else
				Console.WriteLine ("nothing to tap: " + target);
		}

		/// <summary>
		/// As on iOS, a view takes no touches while it or a view around it has user interaction off.
		/// </summary>
		static bool TakesTouches (UIView view)
		{
			for (var v = view; v != null; v = v.Superview)
				if (!v.UserInteractionEnabled)
					return false;
			return true;
		}

		static string BarTitle (UIBarButtonItem bar) => (bar.CustomView as UIButton)?.CurrentTitle ?? bar.Title;

		static UIView Find (UIViewController top, string name)
		{
			var names = Names (top);
			return Shown (top).FirstOrDefault (v => NameOf (v, names) == name)
				?? Shown (top).OfType<UIButton> ().FirstOrDefault (b => b.CurrentTitle == name || (b.CurrentImage ?? b.CurrentBackgroundImage)?.ToString () == name);
		}

		/// <summary>
		/// A control by name or title in row R of section S of the first table on screen.
		/// </summary>
		static UIView InRow (UIViewController top, int section, int row, string name)
		{
			var names = Names (top);
			var cell = Shown (top).OfType<UITableView> ().FirstOrDefault ()?.CellAt (NSIndexPath.FromRowSection (row, section));
			return cell == null ? null : Visible (cell).FirstOrDefault (v => NameOf (v, names) == name || (v as UIButton)?.CurrentTitle == name);
		}

		/// <summary>
		/// The screen's views, then those of its navigation bar items.
		/// </summary>
		static IEnumerable<UIView> Shown (UIViewController top) => Visible (top.View).Concat (Bars (top).Where (b => b.CustomView != null).SelectMany (b => Visible (b.CustomView)));

		static IEnumerable<UIBarButtonItem> Bars (UIViewController top) => new[] { top.NavigationItem.LeftBarButtonItem }.Concat (top.NavigationItem.RightBarButtonItems ?? new[] { top.NavigationItem.RightBarButtonItem }).Where (b => b != null);

		static UITabBarController TabBar ()
		{
			for (var c = UIApplication.SharedApplication.KeyWindow?.RootViewController; c != null; c = c.VisibleChild)
				if (c is UITabBarController tabs)
					return tabs;
			return null;
		}

		static IEnumerable<UIView> Visible (UIView view)
		{
			if (view.Hidden || view.Alpha <= 0)
				yield break;
			yield return view;
			foreach (var s in view.Subviews)
				foreach (var v in Visible (s))
					yield return v;
		}

		static Dictionary<UIView, string> Names (UIViewController top)
		{
			var names = new Dictionary<UIView, string> ();
			void Scan (object owner)
			{
				for (var t = owner.GetType (); t != null && t.Assembly != typeof (NSObject).Assembly; t = t.BaseType) {
					foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var name = f.Name.StartsWith ("<") ? f.Name.Substring (1, f.Name.IndexOf ('>') - 1) : f.Name;
						var value = f.GetValue (owner);
						if (value is UIView v && !names.ContainsKey (v))
							names[v] = name;
						else if (value is UIBarButtonItem item && item.CustomView != null && !names.ContainsKey (item.CustomView))
							names[item.CustomView] = name;
						else if (value is UIView[] array)
							for (int i = 0; i < array.Length; i++)
								if (array[i] != null && !names.ContainsKey (array[i]))
									names[array[i]] = name + "[" + i + "]";
					}
				}
			}
			Scan (top);
			foreach (var v in Shown (top).Where (v => v.GetType ().Assembly != typeof (NSObject).Assembly).ToList ())
				Scan (v);
			return names;
		}

		static string NameOf (UIView v, Dictionary<UIView, string> names) => v.OutletName ?? (names.TryGetValue (v, out var n) ? n : null);

		static void Print (UIApplication app)
		{
			var top = Top (app);
			var s = new StringBuilder ();
			s.Append ("== ").Append (top?.GetType ().Name).Append (": ").AppendLine (top?.Title ?? top?.NavigationItem.Title ?? (top?.NavigationItem.TitleView as UILabel)?.Text);
			if (top != null) {
				var names = Names (top);
				foreach (var v in Shown (top)) {
					var name = NameOf (v, names) ?? v.GetType ().Name;
					switch (v) {
					case UITableViewCell c when c.IndexPath != null:
						var tableName = NameOf (c.Table, names) ?? "table";
						if (c.IndexPath.Row == 0 && c.Table.HeaderTitles.TryGetValue (c.IndexPath.Section, out var header))
							s.Append ("section ").Append (tableName).Append (' ').Append (c.IndexPath.Section).Append (": ").AppendLine (header);
						s.Append ("row ").Append (tableName).Append (' ').Append (c.IndexPath.Section).Append (' ').Append (c.IndexPath.Row).Append (": ").AppendLine (c.RowText);
						break;
					case UIButton b:
						var image = b.CurrentBackgroundImage ?? b.CurrentImage;
						s.Append ("button ").Append (name).Append (':');
						if (!string.IsNullOrEmpty (b.CurrentTitle))
							s.Append (' ').Append (b.CurrentTitle);
						if (image != null)
							s.Append (" [").Append (image).Append (']');
						s.AppendLine (b.Enabled ? "" : " (disabled)");
						break;
					case UIWebView w:
						s.Append ("web ").Append (name).Append (": ").AppendLine (w.Request?.Url?.AbsoluteString);
						break;
					case UILabel l:
						s.Append ("label ").Append (name).Append (": ").AppendLine (l.Text);
						break;
					case UITextField f:
						s.Append ("field ").Append (name).Append (": ").Append (f.SecureTextEntry ? new string ('*', f.Text?.Length ?? 0) : f.Text);
						s.AppendLine (string.IsNullOrEmpty (f.Text) && f.Placeholder != null ? " (" + f.Placeholder + ")" : "");
						break;
					case UISwitch w:
						s.Append ("switch ").Append (name).Append (": ").AppendLine (w.On ? "on" : "off");
						break;
					case UIImageView i when i.Image != null:
						s.Append ("image ").Append (name).Append (": ").Append (i.Image).Append (" at ").AppendLine (i.Frame.Location.ToString ());
						break;
					}
				}
				foreach (var bar in Bars (top))
					if (BarTitle (bar) != null)
						s.Append ("bar button: ").AppendLine (BarTitle (bar));
				var tabs = TabBar ();
				for (int i = 0; tabs != null && !tabs.TabBar.Hidden && i < tabs.ViewControllers.Length; i++)
					s.Append ("tab: ").Append (tabs.ViewControllers[i].TabBarItem.Title).AppendLine (i == tabs.SelectedIndex ? " (selected)" : "");
			}
			foreach (var a in ShownAlerts.All) {
				s.Append ("alert: ").Append (a.AlertTitle);
				if (!string.IsNullOrEmpty (a.AlertMessage))
					s.Append (" - ").Append (a.AlertMessage);
				s.AppendLine ();
				var buttons = a.ButtonTitles;
				for (int i = 0; i < buttons.Length; i++)
					s.Append ("  ").Append (i).Append (": ").AppendLine (buttons[i]);
			}
			if (app.ApplicationIconBadgeNumber != 0)
				s.Append ("badge: ").AppendLine (app.ApplicationIconBadgeNumber.ToString ());
			if (top is MediaPlayer.MPMoviePlayerViewController movie)
				s.Append ("video: ").Append (movie.MoviePlayer.ContentUrl.AbsoluteString).AppendLine (movie.MoviePlayer.Playing ? " (playing)" : "");
			if (UIPasteboard.General.Changed)
				s.Append ("pasteboard: ").AppendLine (UIPasteboard.General.String);
			UIPasteboard.General.Changed = false;
			foreach (var url in app.OpenedUrls)
				s.Append ("url: ").AppendLine (url);
			app.OpenedUrls.Clear ();
			Console.Write (s.ToString ());
			Console.Out.Flush ();
		}
	}
}
