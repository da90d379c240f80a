/*
 * Profile fields of a server reply, on top of the result code from ServiceResult. The birth year
 * and birth month are separate integers rather than one date.
 */
namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	/// <summary>The signed-in player's own profile.</summary>
	public class ProfileResult : ServiceResult
	{
		public string Nickname { get; set; }
		public int BirthYear { get; set; }
		public string Email { get; set; }
		public bool HasProfilePic { get; set; }
		public string CountryCode { get; set; }
		public int BirthMonth { get; set; }
		public string GenderId { get; set; }
		public bool ShowProfile { get; set; }
	}
}
