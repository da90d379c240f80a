using System.Threading.Tasks;
using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	public enum ProfileRole
	{
		User,
	}

	public enum ProfileStatus
	{
		Valid,
	}

	/// <summary>
	/// A player's profile on this device.
	/// </summary>
	public class Identity
	{
		[PrimaryKey]
		public string Nickname { get; set; }

		public string Password { get; set; }

		public ProfileRole Role { get; set; }

		public ProfileStatus Status { get; set; }

		public string ImageLocation { get; set; }

		public int Tag { get; set; }
	}

	/// <summary>
	/// The profile in use while no player has chosen one.
	/// </summary>
	public class DefaultIdentity : Identity
	{
		public DefaultIdentity ()
		{
			Nickname = "Default";
		}
	}

	/// <summary>
	/// The profiles kept in the local storage file, and the one in use.
	/// </summary>
	public class ProfileManager
	{
		public Identity CurrentIdentity { get; private set; } = new DefaultIdentity ();

		/// <summary>
		/// Keeps a new profile and puts it in use.
		/// </summary>
		public Task AddProfile (string nickname, string password, ProfileRole role, ProfileStatus status, string imageLocation, int tag)
		{
			CurrentIdentity = new Identity { Nickname = nickname, Password = password, Role = role, Status = status, ImageLocation = imageLocation, Tag = tag };
			LocalDataManager.DBconn.InsertOrReplace (CurrentIdentity);
			return Task.CompletedTask;
		}

		public Task MakeProfileCurrent (string nickname)
		{
			CurrentIdentity = LocalDataManager.DBconn.Find<Identity> (nickname) ?? new Identity { Nickname = nickname };
			return Task.CompletedTask;
		}
	}
}
