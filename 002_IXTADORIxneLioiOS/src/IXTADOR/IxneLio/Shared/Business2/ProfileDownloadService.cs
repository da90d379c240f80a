using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// Profile pictures from the game server; no bytes where a player has none.
	/// </summary>
	public class ProfileDownloadService
	{
		public static ProfileDownloadService Instance { get; } = new ProfileDownloadService ();

		public Task<byte[]> GetProfileImageFromDjango (string media, int size)
		{
			return ServerClient.GetBytesAsync ("pictures/" + media + "?size=" + size);
		}
	}
}
