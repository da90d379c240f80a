namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	public enum ResultCode
	{
		OK,
		Username_not_available,
		Invalid_input,
	}

	/// <summary>
	/// The server's answer to a registration or profile update, with the account's username and password.
	/// </summary>
	public class RegistrationResult
	{
		public ResultCode Result { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }
	}
}
