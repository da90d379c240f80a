/*
 * Accepts an e-mail address only when MailAddress parses it back unchanged and its host has a dot,
 * and gives the system temporary folder.
 */
using System.IO;
using System.Net.Mail;

namespace IXTADOR.IxneLio.iOS
{
	public static partial class Utils
	{
		public static bool IsValidAddress (string address) => MailAddress.TryCreate (address, out var mail) && mail.Address == address && mail.Host.Contains ('.');

		public static string GetTemporaryFolder () => Path.GetTempPath ();
	}
}
