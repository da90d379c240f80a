using IXTADOR.IxneLio.Shared.Data;
using Xamarin.Insights;
using IXTADOR.IxneLio.Shared.Extensions;
using IXTADOR.IxneLio.Shared.Chess.GameLogic.Model;
using IXTADOR.IxneLio.Shared.Chess.GameLogic;
using IXTADOR.IxneLio.Shared.ViewModels;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.GameCenter.Model;

namespace IXTADOR.IxneLio.iOS
{
public class TrophyHandler
{
	/// <summary>
	/// Trophies are kept in the keychain under this one fixed key.
	/// </summary>
	private const string trophiesKeyChainString = "KeychainTrophies";

	public TrophyHandler ()
	{

	}

	public static void SaveModelToKeyChain()
	{
	}

	/// <summary>
	/// All instances share this single static lock object.
	/// </summary>
	private static readonly object lockThis = new object();
}
}
