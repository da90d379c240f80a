namespace IXTADOR.IxneLio.Shared
{
	public static class CompHelper
	{
		/// <summary>
		/// Challenge ids of competition games contain this marker.
		/// </summary>
		public const string BEGIN_COMP_GAME = "comp-";
	}
}
