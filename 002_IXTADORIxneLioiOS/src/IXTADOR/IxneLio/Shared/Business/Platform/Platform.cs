using System.IO;
using AudioToolbox;
using Foundation;

namespace IXTADOR.IxneLio.Shared.Business.Platform
{
	/// <summary>What the game needs from the phone it runs on.</summary>
	public class Platform
	{
		public static Platform S { get; } = new Platform();

		public SystemSound LoadSystemSound(string fileName) => SystemSound.FromFile(Path.Combine(NSBundle.MainBundle.BundlePath, "Sounds", fileName));
	}
}
