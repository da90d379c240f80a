using System;
using System.Collections.Generic;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The level chooser's Rallara years, the quick chooser's active user, who is the person, and the board selector's skins.</summary>
	public partial class Model
	{
		public List<RallaraYearVO> GameYears => RallaraYearsChart.Instance.GetCollection ();

		public List<LocalizedProduct> LocalizedProducts => Utils.GetLocalizedProducts ();

		public Guid ActiveUserID => UserId;

		public Person GetPlayerByID (Guid id) => Person;

		public int ActivatedAgeGroup {
			get { return Person.AgeGroup; }
			set { Person.AgeGroup = value; }
		}

		public bool AgeGroupImages {
			get { return Person.AgeGroupImages; }
			set { Person.AgeGroupImages = value; }
		}

		public void SaveActiveUser () => Person.Save ();

		public int ManaBalance => ShopProducts.SharedInstance.ManaBalance;

		/// <summary>The board colours and the piece set worn.</summary>
		public BoardSelectorVC.SelectionOption[] BoardSkin { get; set; }

		public string BoardColorSchemePid {
			get { return NSUserDefaults.StandardUserDefaults.StringForKey ("BoardColorSchemePid"); }
			set { NSUserDefaults.StandardUserDefaults.SetString (value, "BoardColorSchemePid"); }
		}
	}
}
