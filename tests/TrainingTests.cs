using System.IO;
using System.Linq;
using IXTADOR.IxneLio.Shared.UI;
using IXTADOR.IxneLio.VideoEncryption;
using Xunit;

namespace Tests
{
	public class TrainingTests
	{
		static string Downloaded (string content)
		{
			var dir = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), "ixnelio-video-" + System.Guid.NewGuid ().ToString ("N"))).FullName;
			var file = Path.Combine (dir, "42-750.mp4");
			File.WriteAllBytes (file, System.Text.Encoding.ASCII.GetBytes (content).Concat (Enumerable.Range (0, 300).Select (i => (byte)i)).ToArray ());
			return file;
		}

		[Fact]
		public void AMarkedVideoDecryptsToDecWithTheKeyOfItsNamePasswordAndSalt ()
		{
			foreach (var marker in new[] { ".mp4", "X.mp4", "M.mp4", "c.mp4" }) {
				var file = Downloaded (marker);
				var decrypted = Path.Combine (Path.GetDirectoryName (file), "dec_42-750.mp4");

				DecryptionHandler.DecryptVideoFile (file, "pass", "salt");

				Assert.NotEqual (File.ReadAllBytes (file), File.ReadAllBytes (decrypted));
				new RC4Alt ("42-750.mp4" + "pass" + "salt", decrypted).StartEncryptByChunks ();
				Assert.Equal (File.ReadAllBytes (file), File.ReadAllBytes (decrypted));
			}
		}

		[Fact]
		public void AnUnmarkedVideoBecomesSilence ()
		{
			var file = Downloaded ("<html>");

			DecryptionHandler.DecryptVideoFile (file, "pass", "salt");

			Assert.Equal (File.ReadAllBytes (Path.Combine (AppDriver.Output ("002_IXTADORIxneLioiOS"), "silence.mp4")), File.ReadAllBytes (Path.Combine (Path.GetDirectoryName (file), "dec_42-750.mp4")));
		}
	}
}
