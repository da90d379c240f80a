/*
 * Part of the settings table's data source. It lays the table out from an ActionMatrix built from
 * the section headings, the debug social setting and the legal-text flag. A section shows all its
 * rows only when its entry in headings is 1. Each cell gets a translated title and, for language,
 * sound, legal moves and last move, the current value. The remaining helpers build the language
 * picker from the local Language table, the about screen and a spinner accessory, and send a
 * tagged event or a popup alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class GlobalOptionsTableDataSource
	{
		/// <summary>
		/// A new ActionMatrix is built on every access, so each table callback sees the current
		/// headings, debug setting and legal-text flag.
		/// </summary>
		ActionMatrix Matrix => new ActionMatrix (rowSettingsHeading, rowAccountHeading, rowSupportHeading, rowAboutHeading, rowTestHeading, Data.SocialSettings.GetValue (SocialSetting.Debug), Apikeys.hasAndroidLegalText);

		public override nint NumberOfSections (UITableView tableView) => Matrix.Sections;

		/// <summary>
		/// A folded section shows its heading only.
		/// </summary>
		public override nint RowsInSection (UITableView tableview, nint section) => headings[(int)section] == 1 ? Matrix.RowsInSection ((int)section) : 1;

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// The matrix is indexed row first, then section.
			var action = Matrix[indexPath.Row, indexPath.Section];
			var cell = new UITableViewCell (UITableViewCellStyle.Value1, "option");
			// The title key is "GLOBALOPTIONS_" plus the action's name in upper case;
			// ActionType.Sound, for example, reads "GLOBALOPTIONS_SOUND".
			cell.TextLabel.Text = BusinessInformation.GetTranslationByLanguage ("GLOBALOPTIONS_" + action.ToString ().ToUpperInvariant ());
			cell.DetailTextLabel.Text = State (action);
			// Row 0 is the section heading and gets no disclosure arrow; every other row does.
			cell.Accessory = indexPath.Row == 0 ? UITableViewCellAccessory.None : UITableViewCellAccessory.DisclosureIndicator;
			return cell;
		}

		/// <summary>
		/// Returns the detail text: the language, or a translated on/off for the three switches.
		/// For every other action it returns null, which leaves the detail label empty.
		/// </summary>
		string State (ActionType action)
		{
			switch (action) {
			case ActionType.Language:
				return BusinessInformation.Language;
			case ActionType.Sound:
				return OnOff (model.Sound);
			case ActionType.LegalMoves:
				return OnOff (model.LegalMoves);
			case ActionType.LastMove:
				return OnOff (model.LastMove);
			default:
				return null;
			}
		}

		static string OnOff (bool on) => BusinessInformation.GetTranslationByLanguage (on ? "GLOBALOPTIONS_ON" : "GLOBALOPTIONS_OFF");

		static SimpleTableVC LanguagePicker ()
		{
			// Each language's short name serves as both the key and the shown value of its row.
			var languages = LocalDataManager.DBconn.Table<Language> ().Select (l => new TableRowVO { Key = l.Short_Name, Value = l.Short_Name }).ToList ();
			var picker = (SimpleTableVC)Constants.MainStoryboard.InstantiateViewController ("SimpleTableVC");
			picker.TableVO = new TableVO { StoredValueKey = BusinessInformation.LanguageKey, Sections = new List<TableSectionVO> { new TableSectionVO { TableRowVOs = languages } } };
			// CurrentStoredKey is the language in use, so the picker can mark it.
			picker.CurrentStoredKey = BusinessInformation.Language;
			return picker;
		}

		/// <summary>
		/// Nothing plays on the settings screen.
		/// </summary>
		void Pause ()
		{
		}

		static void SendFlurryEvent (int row)
		{
			// The row number is cast to ActionType, so the tag carries the member's name, e.g.
			// "GlobalOptions_Sound". A number with no matching member is written as the number.
			LocalyticsSession.Shared.TagEvent ("GlobalOptions_" + (ActionType)row, null);
		}

		static void LogoutActivityIndicator (UITableViewCell cell)
		{
			var spinner = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.Gray);
			spinner.StartAnimating ();
			// The spinner replaces whatever accessory the cell had until the cell is reconfigured.
			cell.AccessoryView = spinner;
		}

		void CalloutHandler (string text)
		{
			// The alert has no title, only the given text, and is shown over navigationController.
			DialogService.Instance.ShowPopupAlert (navigationController, null, text);
		}

		static UIViewController AboutSiteViewController (string title)
		{
			var about = Constants.MainStoryboard.InstantiateViewController ("AboutMeVC");
			about.Title = title;
			return about;
		}
	}
}
