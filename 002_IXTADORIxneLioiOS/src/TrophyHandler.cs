/*
 * Serializes the cached trophies to JSON, public fields included, and stores the string in the
 * keychain under a fixed key.
 */
using System.Text.Json;
using Xamarin;
using IXTADOR.IxneLio.Shared.ViewModels;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
public class TrophyHandler
{
	private const string trophiesKeyChainString = "KeychainTrophies";

	public TrophyHandler ()
	{

	}

	public static void SaveModelToKeyChain()
	{
		// The lock lets only one save run at a time. lockThis is a static readonly field, so it is
		// initialised before any static method runs, even though it is declared below.
		lock (lockThis)
		{
			KeychainAccess.SetString(trophiesKeyChainString, JsonSerializer.Serialize(Model.Instance.CacheHandler.Trophies, new JsonSerializerOptions { IncludeFields = true }));
		}
	}

	private static readonly object lockThis = new object();
}
}
