/*
 * A single string constant, "Mobile", kept in one place for callers to share.
 */
namespace IXTADOR.IxneLio.iOS
{
	public static class EventLabel
	{
		public const string Mobile = "Mobile";
	}
}
