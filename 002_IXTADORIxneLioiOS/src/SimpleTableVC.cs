/*
 * Presents a one-section pick list of key/value rows and remembers the choice. The code
 * constructor builds the table and a cancel button. ViewDidLoad attaches the nested DataSource,
 * which reads rows from TableVO and puts a checkmark on the row whose key matches
 * CurrentSelectedKey, or CurrentStoredKey while nothing has been picked. Picking a row saves its
 * key in user defaults under TableVO.StoredValueKey, posts a "<key>Changed" notice only when the
 * key differs and a "productPicked" notice every time, then dismisses the controller. Cancelling
 * only sets cancelled and dismisses.
 */
using Foundation;
using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register("SimpleTableVC")]
	public class SimpleTableVC : UIViewController
    {
        public TableVO TableVO;
        public string CurrentStoredKey;
        public string CurrentSelectedKey;
        /// <summary>
        /// Set only by the cancel button; picking a row leaves it false.
        /// </summary>
        public bool cancelled = false;

		/// <summary>
		/// Optional; it is called with "option" and the index path, and when it is null GetCell
		/// falls back to a default-style cell with the reuse id "option".
		/// </summary>
		readonly Func<string, NSIndexPath, UITableViewCell> cellFactory;
		/// <summary>
		/// Optional; it receives the index path and the table's frame size, and when it is null
		/// each row uses the table's RowHeight.
		/// </summary>
		readonly Func<NSIndexPath, CGSize, nfloat> rowHeight;

		public SimpleTableVC(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// The rows of one section, each cell from cellFactory (null for the default cell), with a cancel button.
		/// </summary>
		public SimpleTableVC(string cancelTitle, Func<string, NSIndexPath, UITableViewCell> cellFactory, Func<NSIndexPath, CGSize, nfloat> rowHeight, TableSectionVO section)
		{
			this.cellFactory = cellFactory;
			this.rowHeight = rowHeight;
			// StoredValueKey is fixed to "product", so picks are saved under that defaults key and
			// announced as "productChanged".
			TableVO = new TableVO { StoredValueKey = "product", Sections = new List<TableSectionVO> { section } };
			TableView = new UITableView();
			View.AddSubview(TableView);
			NavigationItem.LeftBarButtonItem = new UIBarButtonItem(cancelTitle, UIBarButtonItemStyle.Plain, (s, e) => {
				cancelled = true;
				DismissModalViewController(true);
			});
		}

		public void ShowPopover(UIView anchor, bool animated, CGSize size)
		{
			ModalPresentationStyle = UIModalPresentationStyle.Popover;
			UIApplication.SharedApplication.KeyWindow.RootViewController.PresentViewController(this, animated, null);
		}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            if (TableView != null)
            {
                TableView.AutosizesSubviews = true;
                TableView.ContentInset = new UIEdgeInsets(iPhoneConstants.StandardVerticalInset, 0, 0, 0);
				View.BackgroundColor = ColorHelper.WithIxneLioGrayColour();
                // The source reads TableVO on every reload, so it is attached only here, after the
                // constructor has filled TableVO.
                TableView.Source = new DataSource(this);
                TableView.ReloadData();
                // An empty footer view stops the table from drawing separator lines below the last
                // row.
                TableView.TableFooterView = new UIView(CoreGraphics.CGRect.Empty);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }

        [Outlet]
		UITableView TableView { set; get; }

        private void ReleaseDesignerOutlets()
        {
        }

        class DataSource : UITableViewSource
        {
            SimpleTableVC _controller;
			int _hMargin = 16;
			int _vMargin = 16;
			int _headerFontsize = 15;
			int _normalFontsize = 15;

			public DataSource(SimpleTableVC controller)
            {
                this._controller = controller;
            }

            public override nint NumberOfSections(UITableView tableView) => _controller.TableVO.Groups.Length;

            public override nint RowsInSection(UITableView tableview, nint section) => _controller.TableVO.Groups[section].Rows.Length;

            public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
            {
                var rowOption = _controller.TableVO.Groups[indexPath.Section].Rows[indexPath.Row];
                var cell = _controller.cellFactory?.Invoke("option", indexPath) ?? new UITableViewCell(UITableViewCellStyle.Default, "option");
                cell.TextLabel.Text = rowOption.Value;
                cell.TextLabel.Font = UIFont.SystemFontOfSize(_normalFontsize);
                // While CurrentSelectedKey is null the checkmark follows CurrentStoredKey; once a
                // row has been picked, the picked key wins.
                cell.Accessory = rowOption.Key == (_controller.CurrentSelectedKey ?? _controller.CurrentStoredKey) ? UITableViewCellAccessory.Checkmark : UITableViewCellAccessory.None;
                return cell;
            }

            public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
            {
                return _controller.rowHeight?.Invoke(indexPath, tableView.Frame.Size) ?? tableView.RowHeight;
            }

           
			public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
            {
                tableView.DeselectRow(indexPath, true);
                var rowOption = _controller.TableVO.Groups[indexPath.Section].Rows[indexPath.Row];
                // The first pick seeds the selection from the stored key, so tapping the row that
                // is already stored saves nothing and posts no change notice.
                if (string.IsNullOrEmpty(_controller.CurrentSelectedKey))
                {
                    _controller.CurrentSelectedKey = _controller.CurrentStoredKey;
                }
                if (_controller.CurrentSelectedKey != rowOption.Key)
                {
                    _controller.CurrentSelectedKey = rowOption.Key;
                    NSUserDefaults.StandardUserDefaults.SetString(_controller.CurrentSelectedKey, _controller.TableVO.StoredValueKey);
                    NSNotificationCenter.DefaultCenter.PostNotificationName(_controller.TableVO.StoredValueKey + "Changed", null);
                    tableView.ReloadData();
                }
                // Posted on every pick, changed or not, with the picked key as the notification
                // object.
                NSNotificationCenter.DefaultCenter.PostNotificationName("productPicked", new NSString(rowOption.Key));
                _controller.DismissModalViewController(true);
            }
        }
    }
}
