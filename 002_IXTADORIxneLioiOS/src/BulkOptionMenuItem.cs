/*
 * Describes one menu entry by a string key, a flag and an optional list of child entries. The
 * SELECT_ constants are named key strings whose values equal their names.
 */
using System.Collections.Generic;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The connection action of a profile row.
	/// </summary>
	public class BulkOptionMenuItem
	{
		public const string SELECT_RESCIND_FOLLOW_REQUEST = "SELECT_RESCIND_FOLLOW_REQUEST";
		public const string SELECT_RESCIND_FRIEND_REQUEST = "SELECT_RESCIND_FRIEND_REQUEST";
		public const string SELECT_START_FOLLOWING = "SELECT_START_FOLLOWING";
		public const string SELECT_STOP_FOLLOWING = "SELECT_STOP_FOLLOWING";
		public const string SELECT_HIDE_MY_GAMES = "SELECT_HIDE_MY_GAMES";
		public const string SELECT_SHOW_MY_GAMES = "SELECT_SHOW_MY_GAMES";
		public const string SELECT_COULD_NOT_ADD_FRIEND = "SELECT_COULD_NOT_ADD_FRIEND";
		public const string SELECT_UNFRIEND = "SELECT_UNFRIEND";
		public const string SELECT_REMOVE_FRIEND = "SELECT_REMOVE_FRIEND";
		public const string SELECT_RE_ADD_FRIEND = "SELECT_RE_ADD_FRIEND";

		public string key;
		public bool IsBulkOptionItem;
		/// <summary>
		/// Stays null unless set. Entries can hold further entries here, so a menu can form a tree.
		/// </summary>
		public List<BulkOptionMenuItem> SubMenu;
	}
}
