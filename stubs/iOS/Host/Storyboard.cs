// Stand-in for the iOS storyboard loader: scenes, their classes, storyboard ids, segues, outlet views (hidden, tag, image, actions) and the prototype cells of outlet tables, read from the storyboard XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;
using UIKit;

namespace IOSHost
{
	class SegueInfo
	{
		public string Identifier;
		public string Destination;
		public string Kind;
	}

	class Scene
	{
		public string Id;
		public string Element;
		public string ClassName;
		public string StoryboardId;
		public string Root;
		public XElement Xml;
		public List<string> Tabs = new List<string> ();
		public string TabTitle;
		public List<SegueInfo> Segues = new List<SegueInfo> ();
		public List<KeyValuePair<string, XElement>> OutletViews = new List<KeyValuePair<string, XElement>> ();
		public Dictionary<string, List<XElement>> Prototypes = new Dictionary<string, List<XElement>> ();
	}

	class StoryboardFile
	{
		public List<Scene> Scenes = new List<Scene> ();
		public string Initial;

		static readonly Dictionary<string, StoryboardFile> loaded = new Dictionary<string, StoryboardFile> ();

		public static StoryboardFile Load (string name)
		{
			lock (loaded) {
				if (loaded.TryGetValue (name, out var found))
					return found;
				var doc = XDocument.Load (Path.Combine (AppContext.BaseDirectory, name + ".storyboard"));
				var file = new StoryboardFile { Initial = (string)doc.Root.Attribute ("initialViewController") };
				// Only elements whose name ends in "Controller" become scenes, and without a
				// registered customClass only the three element kinds in elementTypes can be
				// built; any other kind throws at Create.
				foreach (var e in doc.Descendants ("objects").Elements ().Where (e => e.Name.LocalName.EndsWith ("Controller"))) {
					var scene = new Scene {
						Id = (string)e.Attribute ("id"),
						Element = e.Name.LocalName,
						ClassName = (string)e.Attribute ("customClass"),
						StoryboardId = (string)e.Attribute ("storyboardIdentifier"),
						Xml = e,
						TabTitle = (string)e.Elements ("tabBarItem").FirstOrDefault ()?.Attribute ("title"),
					};
					foreach (var s in e.Elements ("connections").Elements ("segue")) {
						var kind = (string)s.Attribute ("kind");
						var destination = (string)s.Attribute ("destination");
						if (kind == "relationship" && (string)s.Attribute ("relationship") == "rootViewController")
							scene.Root = destination;
						else if (kind == "relationship")
							scene.Tabs.Add (destination);
						else
							scene.Segues.Add (new SegueInfo { Identifier = (string)s.Attribute ("identifier"), Destination = destination, Kind = kind });
					}
					var outlets = e.Elements ("connections").Elements ("outlet").ToDictionary (o => (string)o.Attribute ("destination"), o => (string)o.Attribute ("property"));
					foreach (var view in e.Descendants ().Where (d => d.Attribute ("id") != null && outlets.ContainsKey ((string)d.Attribute ("id"))))
						scene.OutletViews.Add (new KeyValuePair<string, XElement> (outlets[(string)view.Attribute ("id")], view));
					foreach (var o in e.Elements ("connections").Elements ("outlet")) {
						var view = e.Descendants ().FirstOrDefault (d => (string)d.Attribute ("id") == (string)o.Attribute ("destination"));
						if (view?.Name.LocalName == "tableView")
							scene.Prototypes[(string)o.Attribute ("property")] = view.Descendants ("tableViewCell").ToList ();
					}
					file.Scenes.Add (scene);
				}
				loaded[name] = file;
				return file;
			}
		}

		static Dictionary<string, Type> registered;

		public static Type FindRegistered (string name)
		{
			if (registered == null) {
				var found = new Dictionary<string, Type> ();
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ()) {
					Type[] types;
					try {
						types = asm.GetTypes ();
					} catch (ReflectionTypeLoadException e) {
						types = e.Types.Where (t => t != null).ToArray ();
					}
					foreach (var t in types) {
						var r = t.GetCustomAttribute<RegisterAttribute> (false);
						if (r != null)
							found[r.Name ?? t.Name] = t;
					}
				}
				registered = found;
			}
			return registered.TryGetValue (name, out var type) ? type : null;
		}

		static readonly Dictionary<string, Type> elementTypes = new Dictionary<string, Type> {
			{ "viewController", typeof (UIViewController) },
			{ "navigationController", typeof (UINavigationController) },
			{ "tabBarController", typeof (UITabBarController) },
		};

		public static object New (Type type)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			// Controllers and views are built through their IntPtr constructor with a zero handle;
			// on iOS that constructor gets the native object's handle.
			var withHandle = type.GetConstructor (any, null, new[] { typeof (IntPtr) }, null);
			if (withHandle != null)
				return withHandle.Invoke (new object[] { IntPtr.Zero });
			return Activator.CreateInstance (type, true);
		}

		public static UIViewController Create (Scene scene)
		{
			var type = scene.ClassName != null ? FindRegistered (scene.ClassName) : null;
			if (type == null && !elementTypes.TryGetValue (scene.Element, out type))
				throw new InvalidOperationException ("Unknown class " + scene.ClassName + " in storyboard");
			var controller = (UIViewController)New (type);
			var root = new UIView (UIScreen.MainScreen.Bounds);
			controller.SetViewBeforeLoad (root);
			FillOutlets (controller, root);
			foreach (var outlet in scene.OutletViews) {
				// Of each outlet view only hidden, tag and image are read; frames, text, colours
				// and constraints, which iOS applies from the storyboard, keep their defaults.
				var view = (UIView)type.GetProperty (outlet.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue (controller);
				view.Hidden = (string)outlet.Value.Attribute ("hidden") == "YES";
				view.Tag = (int?)outlet.Value.Attribute ("tag") ?? 0;
				if (view is UIImageView image && outlet.Value.Attribute ("image") != null)
					image.Image = UIImage.FromBundle ((string)outlet.Value.Attribute ("image"));
				// Only touchUpInside actions are wired, always with the view as sender; iOS
				// connects every event type the storyboard names.
				foreach (var action in outlet.Value.Elements ("connections").Elements ("action").Where (a => (string)a.Attribute ("eventType") == "touchUpInside"))
					((UIControl)view).TouchUpInside += (s, e) => new ObjCRuntime.Selector ((string)action.Attribute ("selector")).Send (controller, view);
				root.AddSubview (view);
			}
			Nest (controller, scene);
			foreach (var p in scene.Prototypes) {
				var table = (UITableView)type.GetProperty (p.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue (controller);
				foreach (var cell in p.Value)
					table.Prototypes[(string)cell.Attribute ("reuseIdentifier")] = () => NewCell (cell);
			}
			return controller;
		}

		/// <summary>
		/// An outlet's view goes into the outlet view it sits in; a plain image view, label or view inside an outlet view is made for it, in order.
		/// </summary>
		static void Nest (UIViewController controller, Scene scene)
		{
			var outlets = scene.Xml.Elements ("connections").Elements ("outlet").ToDictionary (o => (string)o.Attribute ("destination"), o => (string)o.Attribute ("property"));
			UIView ViewOf (XElement e) => outlets.TryGetValue ((string)e.Attribute ("id") ?? "", out var p) ? (UIView)controller.GetType ().GetProperty (p, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue (controller) : null;
			foreach (var subviews in scene.Xml.Descendants ("subviews")) {
				var parent = ViewOf (subviews.Parent);
				if (parent == null)
					continue;
				foreach (var e in subviews.Elements ())
					parent.AddSubview (ViewOf (e) ?? (e.Name.LocalName == "imageView" ? new UIImageView () : e.Name.LocalName == "label" ? new UILabel () : new UIView ()));
			}
		}

		static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type> {
			{ "label", typeof (UILabel) },
			{ "imageView", typeof (UIImageView) },
			{ "button", typeof (UIButton) },
			{ "view", typeof (UIView) },
		};

		/// <summary>
		/// A cell made from a prototype: its views with their tags, named by their ids.
		/// </summary>
		static UITableViewCell NewCell (XElement prototype)
		{
			var cell = new UITableViewCell (UITableViewCellStyle.Default, (string)prototype.Attribute ("reuseIdentifier"));
			foreach (var e in prototype.Descendants ().Where (d => viewTypes.ContainsKey (d.Name.LocalName))) {
				var view = (UIView)New (viewTypes[e.Name.LocalName]);
				view.Tag = (int?)e.Attribute ("tag") ?? 0;
				view.OutletName = (string)e.Attribute ("id");
				cell.ContentView.AddSubview (view);
			}
			return cell;
		}

		public static void FillOutlets (object owner, UIView root)
		{
			var chain = new List<Type> ();
			for (var t = owner.GetType (); t != null && t != typeof (NSObject); t = t.BaseType)
				chain.Insert (0, t);
			foreach (var t in chain) {
				foreach (var p in t.GetProperties (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (p.GetCustomAttribute<OutletAttribute> () == null || !p.CanWrite || p.PropertyType.IsAbstract)
						continue;
					// Every outlet property is filled with a new instance of its declared type,
					// even one the storyboard leaves unconnected; iOS sets only connected outlets,
					// to the class the storyboard names.
					var value = New (p.PropertyType);
					if (value is UIView view) {
						view.OutletName = p.Name;
						root.AddSubview (view);
					}
					p.SetValue (owner, value);
				}
			}
		}
	}
}
