using IXTADOR.IxneLio.Models.Chess;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Model;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared.ViewModels;
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.Shared.Requests;
using IXTADOR.IxneLio.Shared.Services.LoginWith;
using static IXTADOR.IxneLio.Models.Chess.Chess;

namespace IXTADOR.IxneLio.iOS
{
	public static class SharedService
	{
		public static void SetupSharedLibrary()
		{
		}
	}
}
