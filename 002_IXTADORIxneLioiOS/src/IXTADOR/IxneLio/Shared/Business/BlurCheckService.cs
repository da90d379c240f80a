using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;

namespace IXTADOR.IxneLio.Shared.Business
{
	public class BlurCheckService
	{
		/// <summary>The server's answer whether the player may choose the level of a live game.</summary>
		public Task<ServiceResult> GetBlurCheckCustomAPI() => ServerClient.GetAsync<ServiceResult>("blurcheck?sessionToken=" + System.Uri.EscapeDataString(UserIdentity.Instance.SessionToken ?? ""));
	}
}
