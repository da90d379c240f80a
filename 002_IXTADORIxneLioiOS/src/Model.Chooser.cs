using System;
using System.Collections.Generic;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The level chooser's Rallara years, and the quick chooser's active user, who is the person.</summary>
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
	}
}
