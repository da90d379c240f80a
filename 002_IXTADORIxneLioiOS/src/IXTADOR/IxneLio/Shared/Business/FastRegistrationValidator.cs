using System;
using System.Linq;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// Checks the registration form before it goes to the server, and keeps which fields are wrong.
	/// </summary>
	public class FastRegistrationValidator
	{
		public const int MinimumUsernameLength = 3;
		public const int MinimumPasswordLength = 6;

		public bool UsernameError { get; private set; }
		public bool NicknameError { get; private set; }
		public bool Password1Error { get; private set; }
		public bool Password2Error { get; private set; }
		public bool GenderError { get; private set; }
		public bool CountryError { get; private set; }
		public bool MonthError { get; private set; }
		public bool YearError { get; private set; }

		public bool IsValid => !(UsernameError || NicknameError || Password1Error || Password2Error || GenderError || CountryError || MonthError || YearError);

		/// <summary>
		/// A username already validated on the web site is not checked again. Gender is "M" or "F", the month 1 to 12.
		/// </summary>
		public bool CheckInputs (string username, string password1, string password2, string nickname, string gender, string countryCode, int birthMonth, int birthYear, bool isDjangoValidated)
		{
			UsernameError = !isDjangoValidated && (username == null || username.Length < MinimumUsernameLength || username.Any (char.IsWhiteSpace));
			NicknameError = string.IsNullOrWhiteSpace (nickname);
			Password1Error = password1 == null || password1.Length < MinimumPasswordLength;
			Password2Error = password2 != password1;
			GenderError = gender != "M" && gender != "F";
			CountryError = string.IsNullOrEmpty (countryCode);
			MonthError = birthMonth < 1 || birthMonth > 12;
			YearError = birthYear < 1900 || birthYear > DateTime.Now.Year;
			return IsValid;
		}

		/// <summary>
		/// Marks the fields the server refused: a username in use, or passwords it would not take.
		/// </summary>
		public bool CheckResult (RegistrationResult result)
		{
			NicknameError = GenderError = CountryError = MonthError = YearError = false;
			UsernameError = result?.Result == ResultCode.Username_not_available;
			Password1Error = Password2Error = result?.Result == ResultCode.Invalid_input;
			return IsValid;
		}
	}
}
