using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The sections the choice form opens and checks, with their current values.
	/// </summary>
	public class RegisterForm
	{
		public bool OpenCountries { get; set; }
		public bool OpenGender { get; set; }
		public bool OpenMonth { get; set; }
		public bool OpenPrivacy { get; set; }
		public bool ValidateCountry { get; set; }
		public bool ValidateGender { get; set; }
		public bool ValidateMonth { get; set; }
		public bool ValidatePrivacy { get; set; }
		public string Country { get; set; }
		public string Month { get; set; }
		public string Gender { get; set; }
		public string Privacy { get; set; }
	}

	/// <summary>
	/// The choice form: one row for each open section, showing its current value.
	/// </summary>
	[Register("RegisterFormVC")]
	public class RegisterFormVC : UIViewController
	{
		RegisterForm form;

		public RegisterFormVC(IntPtr handle) : base(handle)
		{
		}

		public void SetForm(RegisterForm form)
		{
			this.form = form;
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			var open = new[] { form.OpenCountries, form.OpenMonth, form.OpenGender, form.OpenPrivacy };
			var values = new[] { form.Country, form.Month, form.Gender, form.Privacy };
			for (var i = 0; i < values.Length; i++)
				if (open[i])
					View.AddSubview(new UILabel { Text = values[i] });
		}
	}
}
