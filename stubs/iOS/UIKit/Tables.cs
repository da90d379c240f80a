// Stand-in for UIKit's table views: a table asks its source for sections, rows and cells when it is laid out, keeps the cells as its subviews and tells its source or delegate of a selected row.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace Foundation
{
	public class NSIndexPath : NSObject
	{
		NSIndexPath (int row, int section)
		{
			Row = row;
			Section = section;
		}

		public static NSIndexPath FromRowSection (nint row, nint section) => new NSIndexPath ((int)row, (int)section);

		public int Row { get; }

		public int Section { get; }

		public override bool Equals (object obj) => obj is NSIndexPath p && p.Row == Row && p.Section == Section;

		public override int GetHashCode () => Row * 7919 + Section;
	}

	public class NSIndexSet : NSObject
	{
		/// <summary>
		/// In this stub the index is dropped; the table's section calls reload the whole table
		/// anyway.
		/// </summary>
		public static NSIndexSet FromIndex (nint index) => new NSIndexSet ();
	}
}

namespace UIKit
{
	public interface IUITableViewDataSource
	{
	}

	public interface IUITableViewDelegate
	{
	}

	public class UITableViewDataSource : NSObject, IUITableViewDataSource
	{
		public virtual nint NumberOfSections (UITableView tableView) => 1;

		public virtual nint RowsInSection (UITableView tableView, nint section) => 0;

		public virtual UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath) => null;

		public virtual string TitleForHeader (UITableView tableView, nint section) => null;
	}

	public class UITableViewDelegate : NSObject, IUITableViewDelegate
	{
		public virtual void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
		}

		public virtual nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath) => tableView.RowHeight;

		public virtual UIView GetViewForHeader (UITableView tableView, nint section) => null;

		public virtual nfloat GetHeightForHeader (UITableView tableView, nint section) => 0;
	}

	public class UITableViewSource : NSObject, IUITableViewDataSource, IUITableViewDelegate
	{
		public virtual nint NumberOfSections (UITableView tableView) => 1;

		public virtual nint RowsInSection (UITableView tableview, nint section) => 0;

		public virtual UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath) => null;

		public virtual string TitleForHeader (UITableView tableView, nint section) => null;

		public virtual void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
		}

		public virtual nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath) => tableView.RowHeight;

		public virtual UIView GetViewForHeader (UITableView tableView, nint section) => null;

		public virtual nfloat GetHeightForHeader (UITableView tableView, nint section) => 0;
	}

	public enum UITableViewStyle : long
	{
		Plain,
		Grouped,
	}

	public enum UITableViewRowAnimation : long
	{
		Fade,
		Right,
		Left,
		Top,
		Bottom,
		None,
		Middle,
		Automatic = 100,
	}

	public partial class UITableView : UIScrollView
	{
		readonly Dictionary<string, Type> registered = new Dictionary<string, Type> ();
		readonly List<UITableViewCell> cells = new List<UITableViewCell> ();
		readonly List<UIView> headers = new List<UIView> ();
		IUITableViewDataSource dataSource;
		bool loaded;

		public UITableView ()
		{
		}

		public UITableView (IntPtr handle) : base (handle)
		{
		}

		public UITableView (CGRect frame) : base (frame)
		{
		}

		public UITableView (CGRect frame, UITableViewStyle style) : base (frame)
		{
		}

		public UITableViewSource Source {
			get { return dataSource as UITableViewSource; }
			set {
				DataSource = value;
				Delegate = value;
			}
		}

		public IUITableViewDataSource DataSource {
			get { return dataSource; }
			set {
				dataSource = value;
				loaded = false;
			}
		}

		public IUITableViewDelegate Delegate { get; set; }

		public nfloat RowHeight { get; set; } = 44;

		public UITableViewCellSeparatorStyle SeparatorStyle { get; set; }

		public UIView TableHeaderView { get; set; }

		public UIView TableFooterView { get; set; }

		public NSIndexPath IndexPathForSelectedRow { get; private set; }

		public bool AllowsSelection { get; set; } = true;

		/// <summary>
		/// The titles of the section headers the source gave at the last load, shown by the driver.
		/// </summary>
		internal readonly Dictionary<nint, string> HeaderTitles = new Dictionary<nint, string> ();

		internal bool NeedsLoad => !loaded && dataSource != null;

		/// <summary>
		/// The storyboard's prototype cells, by reuse identifier.
		/// </summary>
		internal readonly Dictionary<string, Func<UITableViewCell>> Prototypes = new Dictionary<string, Func<UITableViewCell>> ();

		public void ReloadData () => loaded = false;

		public void ReloadSections (NSIndexSet sections, UITableViewRowAnimation withRowAnimation) => loaded = false;

		public void ReloadRows (NSIndexPath[] atIndexPaths, UITableViewRowAnimation withRowAnimation) => loaded = false;

		/// <summary>
		/// In this stub inserts and deletes only mark the table for a full reload, unlike UIKit,
		/// which also throws when the source's new counts don't match the change.
		/// </summary>
		public void InsertRows (NSIndexPath[] atIndexPaths, UITableViewRowAnimation withRowAnimation) => loaded = false;

		public void DeleteRows (NSIndexPath[] atIndexPaths, UITableViewRowAnimation withRowAnimation) => loaded = false;

		public void InsertSections (NSIndexSet sections, UITableViewRowAnimation withRowAnimation) => loaded = false;

		public void DeleteSections (NSIndexSet sections, UITableViewRowAnimation withRowAnimation) => loaded = false;

		public void BeginUpdates ()
		{
		}

		public void EndUpdates () => loaded = false;

		public void RegisterClassForCellReuse (Type cellType, NSString reuseIdentifier) => registered[reuseIdentifier.ToString ()] = cellType;

		public void RegisterClassForCellReuse (Type cellType, string reuseIdentifier) => registered[reuseIdentifier] = cellType;

		/// <summary>
		/// A new cell of the class registered for the identifier; none (null) where nothing is registered, as on the phone.
		/// </summary>
		public UITableViewCell DequeueReusableCell (string identifier)
		{
			if (Prototypes.TryGetValue (identifier, out var prototype))
				return prototype ();
			if (!registered.TryGetValue (identifier, out var type))
				return null;
			// In this stub cells are never reused: each call builds a new cell, so PrepareForReuse
			// is never called by the table.
			var cell = (UITableViewCell)IOSHost.StoryboardFile.New (type);
			cell.ReuseIdentifier = identifier;
			return cell;
		}

		/// <summary>
		/// In this stub an unregistered identifier gives null, unlike UIKit, where this overload
		/// throws.
		/// </summary>
		public UITableViewCell DequeueReusableCell (string identifier, NSIndexPath indexPath) => DequeueReusableCell (identifier);

		public nint NumberOfSections () => Sections ();

		public nint NumberOfRowsInSection (nint section) => Rows (section);

		public UITableViewCell CellAt (NSIndexPath indexPath)
		{
			Load ();
			return cells.FirstOrDefault (c => indexPath.Equals (c.IndexPath));
		}

		public NSIndexPath IndexPathForCell (UITableViewCell cell) => cell.Table == this ? cell.IndexPath : null;

		public UITableViewCell[] VisibleCells {
			get {
				Load ();
				return cells.ToArray ();
			}
		}

		public void SelectRow (NSIndexPath indexPath, bool animated, nint scrollPosition) => IndexPathForSelectedRow = indexPath;

		public void DeselectRow (NSIndexPath indexPath, bool animated)
		{
			if (indexPath == null || indexPath.Equals (IndexPathForSelectedRow))
				IndexPathForSelectedRow = null;
		}

		/// <summary>
		/// A person touching a row: it becomes the selected one and the delegate is told.
		/// </summary>
		internal void Choose (NSIndexPath indexPath)
		{
			if (!AllowsSelection)
				return;
			IndexPathForSelectedRow = indexPath;
			if (Delegate is UITableViewSource s)
				s.RowSelected (this, indexPath);
			else if (Delegate is UITableViewDelegate d)
				d.RowSelected (this, indexPath);
		}

		nint Sections () => dataSource is UITableViewSource s ? s.NumberOfSections (this) : dataSource is UITableViewDataSource d ? d.NumberOfSections (this) : 0;

		nint Rows (nint section) => dataSource is UITableViewSource s ? s.RowsInSection (this, section) : dataSource is UITableViewDataSource d ? d.RowsInSection (this, section) : 0;

		/// <summary>
		/// Asks the source for every section and row, as the phone does for the visible ones when the table is laid out.
		/// </summary>
		internal void Load ()
		{
			if (!NeedsLoad)
				return;
			loaded = true;
			foreach (var v in cells.Concat (headers))
				v.RemoveFromSuperview ();
			cells.Clear ();
			headers.Clear ();
			HeaderTitles.Clear ();
			var source = dataSource as UITableViewSource;
			var data = dataSource as UITableViewDataSource;
			nfloat y = TableHeaderView?.Frame.Height ?? 0;
			if (TableHeaderView != null)
				AddSubview (TableHeaderView);
			for (nint section = 0, sections = Sections (); section < sections; section++) {
				var title = source != null ? source.TitleForHeader (this, section) : data?.TitleForHeader (this, section);
				if (title != null)
					HeaderTitles[section] = title;
				var header = Delegate is UITableViewSource ds ? ds.GetViewForHeader (this, section) : (Delegate as UITableViewDelegate)?.GetViewForHeader (this, section);
				if (header != null) {
					// In this stub GetHeightForHeader is never asked; the header keeps the height
					// its own frame has, unlike UIKit, which sizes it from the delegate.
					header.Frame = new CGRect (0, y, Frame.Width, header.Frame.Height);
					y += header.Frame.Height;
					headers.Add (header);
					AddSubview (header);
				}
				for (nint row = 0, rows = Rows (section); row < rows; row++) {
					var path = NSIndexPath.FromRowSection (row, section);
					var cell = source != null ? source.GetCell (this, path) : data?.GetCell (this, path);
					if (cell == null)
						throw new InvalidOperationException ("the table's source gave no cell for row " + row + " of section " + section);
					var height = Delegate is UITableViewSource hs ? hs.GetHeightForRow (this, path) : (Delegate as UITableViewDelegate)?.GetHeightForRow (this, path) ?? RowHeight;
					cell.Frame = new CGRect (0, y, Frame.Width, height);
					y += height;
					cell.Table = this;
					cell.IndexPath = path;
					cells.Add (cell);
					AddSubview (cell);
				}
			}
			// In this stub the footer gets no frame and is left out of ContentSize, unlike UIKit,
			// which places it after the last row.
			if (TableFooterView != null)
				AddSubview (TableFooterView);
			ContentSize = new CGSize (Frame.Width, y);
		}
	}

	public enum UITableViewCellStyle : long
	{
		Default,
		Value1,
		Value2,
		Subtitle,
	}

	public enum UITableViewCellSelectionStyle : long
	{
		None,
		Blue,
		Gray,
		Default,
	}

	public enum UITableViewCellAccessory : long
	{
		None,
		DisclosureIndicator,
		DetailDisclosureButton,
		Checkmark,
	}

	public enum UITableViewCellSeparatorStyle : long
	{
		None,
		SingleLine,
	}

	public class UITableViewCell : UIView
	{
		UILabel textLabel, detailTextLabel;
		UIImageView imageView;

		internal UITableView Table;
		internal NSIndexPath IndexPath;

		public UITableViewCell ()
		{
			AddSubview (ContentView);
		}

		public UITableViewCell (IntPtr handle) : base (handle)
		{
			AddSubview (ContentView);
		}

		public UITableViewCell (CGRect frame) : base (frame)
		{
			AddSubview (ContentView);
		}

		public UITableViewCell (UITableViewCellStyle style, string reuseIdentifier)
		{
			ReuseIdentifier = reuseIdentifier;
			AddSubview (ContentView);
		}

		public UITableViewCell (UITableViewCellStyle style, NSString reuseIdentifier) : this (style, reuseIdentifier?.ToString ())
		{
		}

		public UIView ContentView { get; } = new UIView ();

		public string ReuseIdentifier { get; internal set; }

		/// <summary>
		/// The cell's own label; the driver prints its text on the row's line, not as a view of its own.
		/// </summary>
		public UILabel TextLabel => textLabel ?? (textLabel = new UILabel ());

		public UILabel DetailTextLabel => detailTextLabel ?? (detailTextLabel = new UILabel ());

		public UIImageView ImageView => imageView ?? (imageView = new UIImageView ());

		public UITableViewCellAccessory Accessory { get; set; }

		public UIView AccessoryView { get; set; }

		public UITableViewCellSelectionStyle SelectionStyle { get; set; }

		public bool Selected { get; set; }

		/// <summary>
		/// In this stub the table never calls this or sets Selected when a row is chosen; only
		/// IndexPathForSelectedRow changes.
		/// </summary>
		public virtual void SetSelected (bool selected, bool animated)
		{
		}

		public virtual void SetHighlighted (bool highlighted, bool animated)
		{
		}

		public virtual void PrepareForReuse ()
		{
		}

		internal string RowText => string.Join (" | ", new[] { textLabel?.Text, detailTextLabel?.Text }.Where (t => !string.IsNullOrEmpty (t)));
	}
}
