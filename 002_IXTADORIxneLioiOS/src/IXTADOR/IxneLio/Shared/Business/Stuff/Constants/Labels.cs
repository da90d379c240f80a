/*
 * Fixed English title and body text for a notice about a changed license.
 */
namespace IXTADOR.IxneLio.Shared.Business.Stuff.Constants
{
	public static class Labels
	{
		public const string LabelNotificationLicenseTitle = "License";
		public const string LabelNotificationLicenseText = "Your license has changed. Open the shop to see it.";
	}
}
