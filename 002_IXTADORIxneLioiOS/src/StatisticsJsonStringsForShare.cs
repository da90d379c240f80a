namespace IXTADOR.IxneLio.iOS
{
	public static class StatisticsJsonStringsForShare
	{
		/// <summary>
		/// The text shared about a player's statistics of a category, told by the player ("my") or by another ("they").
		/// </summary>
		public static string CreateSharedText (string category, string categoryId, string name, bool onBehalfOf)
		{
			return (onBehalfOf ? "Look how " + name + " are doing: " : "Look at " + name + " ") + category.ToLowerInvariant () + " in IxneLio!";
		}
	}
}
