/*
 * Fixed English texts for the Today label and the rating-points labels.
 */
namespace IXTADOR.IxneLio.iOS
{
	public static class static_iosTrans
	{
		public const string TODAY = "Today";
		public const string RATING_POINTS = "rating points";
		public const string RATING_POINTS_SWITCH = "points";
	}
}
