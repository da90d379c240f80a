using System;
using System.Linq;
using Foundation;
using IXTADOR.IxneLio.Shared.ViewModels;
using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The local storage file: a SQLite database in Documents, and the copy of it kept in memory.
	/// </summary>
	public static class LocalDataManager
	{
		static SQLiteConnection connection;
		static LocalUser userInMemory;

		public static string DatabasePath => NSSearchPath.GetDirectories (NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0] + Constants.LocalStorageFilePath;

		public static SQLiteConnection DBconn {
			get {
				if (connection == null) {
					var db = new SQLiteConnection (DatabasePath);
					db.CreateTable<Patch> ();
					if (db.CreateTable<Language> () == CreateTableResult.Created)
						db.InsertAll (BusinessInformation.Languages.Select (l => new Language { Short_Name = l }));
					db.CreateTable<LocalUser> ();
					db.CreateTable<LocalEvent> ();
					db.CreateTable<Identity> ();
					db.CreateTable<LocalColor> ();
					if (!db.Table<Patch> ().Any (p => p.Version == Constants.DBVersion))
						db.Insert (new Patch { Version = Constants.DBVersion, Logged = DateTime.UtcNow });
					connection = db;
				}
				return connection;
			}
		}

		public static LocalUser UserInMemory {
			get { return userInMemory ?? (userInMemory = DBconn.Table<LocalUser> ().FirstOrDefault () ?? new LocalUser ()); }
			set { userInMemory = value; }
		}

		public static object LocalDataWrapper { get; set; }

		public static bool LocalDataMuted => ((LocalStorageFile)Model.Instance.getData ()).Muted;

		/// <summary>
		/// The account signed in, with its role on the server ("member" or another); null while signed out.
		/// </summary>
		public static IXTADOR.IxneLio.Shared.Models.UserInfo RoleInMemory => UserIdentity.Instance.Profile;

		static readonly TimeSpan FreePeriod = TimeSpan.FromDays (7);

		/// <summary>
		/// True once the free week from the first finished game is over and the app is not upgraded.
		/// </summary>
		public static bool FreeCheckSecondsUp ()
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			if (defaults.StringForKey ("FreeCheckStarted") == null)
				defaults.SetString (DateTime.UtcNow.ToString ("o"), "FreeCheckStarted");
			return !Utils.IsUpgraded () && DateTime.UtcNow - DateTime.Parse (defaults.StringForKey ("FreeCheckStarted"), null, System.Globalization.DateTimeStyles.RoundtripKind) > FreePeriod;
		}

		public static bool isLoggedIn ()
		{
			return UserInMemory.Id != Guid.Empty;
		}

		/// <summary>
		/// The number of rows in the named table of the local storage file.
		/// </summary>
		public static int existLinesInColumn (string table)
		{
			var mapping = DBconn.TableMappings.FirstOrDefault (m => m.TableName == table);
			return mapping == null ? 0 : DBconn.ExecuteScalar<int> ("SELECT COUNT(*) FROM \"" + mapping.TableName + "\"");
		}
	}
}
