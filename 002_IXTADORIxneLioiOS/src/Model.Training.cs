/*
 * Another part of Model. It derives training goals, difficulties and exercises from
 * Session.CurrentMission on every read, and caches one IapHelper per id. It also holds the flag
 * that keeps the video scrubber hidden, the twelve-month plan titles loaded once from the bundled
 * TrainingPlan.json, and colours and fonts for the month selector. Completion flags are read from
 * NSUserDefaults each time they are accessed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Foundation;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The training videos, the video player's state and the training plan's month selector.
	/// </summary>
	public partial class Model
	{
		/// <summary>
		/// Filled on first read of trainingPlanLookup and shared by all Model instances afterwards.
		/// </summary>
		static string[] planLookup;
		/// <summary>
		/// Static, so all Model instances share one IapHelper per id.
		/// </summary>
		static readonly Dictionary<string, IapHelper> iapHelpers = new Dictionary<string, IapHelper> ();
		/// <summary>
		/// Starts true, so a new video hides its scrubber until setEncrypt(false) is called.
		/// </summary>
		bool encrypt = true;

		/// <summary>
		/// Lower-case alias returning Instance.
		/// </summary>
		public static Model instance => Instance;

		public List<TrainingGoal> TrainingGoals => Session.CurrentMission.TrainingGoals;

		/// <summary>
		/// Flattens every goal's difficulties in goal order. Duplicates are kept.
		/// </summary>
		public List<string> AllAvailableTrainingDifficulties => TrainingGoals.SelectMany (goal => goal.AvailableTrainingDifficulties).ToList ();

		/// <summary>
		/// Builds a new list on every read and loads each icon from the bundle again.
		/// </summary>
		public List<ExerciseVO> exercises => Session.CurrentMission.Items.Select (item => new ExerciseVO { id = item.id, icon = UIImage.FromBundle (item.ImageFilename), description = item.Description }).ToList ();

		/// <summary>True until the video shown has played a little: its scrubber stays hidden.</summary>
		public bool getEncrypt () => encrypt;

		public void setEncrypt (bool encrypted) => encrypt = encrypted;

		public bool getDark () => UserInterfaceStyle == UIUserInterfaceStyle.Dark;

		/// <summary>
		/// Creates and stores a helper on first use. Later calls with the same id return that same
		/// object.
		/// </summary>
		public IapHelper GetIapHelper (string id) => iapHelpers.TryGetValue (id, out var helper) ? helper : iapHelpers[id] = new IapHelper (id);

		/// <summary>
		/// True only if an item with this id exists and is downloading.
		/// </summary>
		public bool isDownloadingWithID (string id) => Session.CurrentMission.Items.Any (item => item.id == id && item.IsDownloading);

		/// <summary>The twelve months' titles of the training plan; "none" for a month not in it.</summary>
		public string[] trainingPlanLookup => planLookup ?? (planLookup = JsonSerializer.Deserialize<string[]> (File.ReadAllText (NSBundle.MainBundle.PathForResource ("TrainingPlan", "json"))));

		public void LoadMonthSelector (UIViewController controller)
		{
			// Queues the layout request on the main thread and returns before layout happens.
			controller.BeginInvokeOnMainThread (controller.View.SetNeedsLayout);
		}

		public UIColor GetMonthSelectorBackgroundColour () => UIColor.FromRGB (34, 40, 28);

		/// <summary>
		/// Selected and unselected buttons use two fixed RGB colours, independent of dark mode.
		/// </summary>
		public UIColor GetMonthSelectionButtonColour (bool selected) => selected ? UIColor.FromRGB (107, 142, 35) : UIColor.FromRGB (85, 107, 47);

		/// <summary>
		/// Only headings on iPad grow: a size-20 heading on iPad becomes 30, and anything else
		/// stays 20.
		/// </summary>
		public nfloat GetScaledFontSize (bool heading, int size) => heading && UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad ? size * 1.5f : size;

		public UIFont GetFont (nfloat size, string fontName, out string name, out string family)
		{
			name = fontName;
			// family is the text before the first hyphen: "Avenir-Heavy" gives "Avenir", and a
			// name without a hyphen is returned whole.
			family = fontName.Split ('-')[0];
			// UIFont.FromName returns null for a font name that is not installed.
			return UIFont.FromName (fontName, size);
		}

		/// <summary>
		/// A flag counts as done only if the stored string equals "True" exactly, so a missing key
		/// or "true" gives false.
		/// </summary>
		static bool Done (string flag) => NSUserDefaults.StandardUserDefaults.StringForKey (flag) == bool.TrueString;

		/// <summary>
		/// Each flag reads the key equal to its own property name, through nameof.
		/// </summary>
		public bool C0L1_done => Done (nameof (C0L1_done));
		public bool C0L1_L2_done => Done (nameof (C0L1_L2_done));
		public bool C0L2_L3_done => Done (nameof (C0L2_L3_done));
		public bool C0L3_L4_done => Done (nameof (C0L3_L4_done));
		public bool C0L4_L5_done => Done (nameof (C0L4_L5_done));
		public bool C0L1_L6_done => Done (nameof (C0L1_L6_done));
		public bool C0L2_L7_done => Done (nameof (C0L2_L7_done));
		public bool C0L3_L8_done => Done (nameof (C0L3_L8_done));
		public bool C0L4_L9_done => Done (nameof (C0L4_L9_done));
	}
}
