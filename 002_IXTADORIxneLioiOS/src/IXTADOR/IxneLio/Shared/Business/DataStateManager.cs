using System.Threading.Tasks;

namespace IXTADOR.IxneLio.Shared.Business
{
	public enum DataState
	{
		NotDownloaded,
		Downloaded,
	}

	/// <summary>
	/// Whether the local data the app works with is there.
	/// </summary>
	public class DataStateManager
	{
		public static DataStateManager Instance { get; } = new DataStateManager ();

		public Task<DataState> GetDataState ()
		{
			return Task.FromResult (iOS.BusinessInformation.PatchHasBeenLogged () ? DataState.Downloaded : DataState.NotDownloaded);
		}
	}
}
