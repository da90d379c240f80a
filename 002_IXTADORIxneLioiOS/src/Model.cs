using System;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.iOS
{
	public partial class Model
	{
		static readonly string sessionId = Guid.NewGuid ().ToString ();
		static TrainingItemVO trainingModeResult;

		public string workingDocsDir = NSSearchPath.GetDirectories (NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0];

		public CacheHandler CacheHandler { get; } = new CacheHandler ();

		public Guid UserId => LocalDataManager.UserInMemory.Id;

		public string GetSessionId () => sessionId;

		/// <summary>
		/// The in-memory copy of the local storage file, loaded on first use.
		/// </summary>
		public object getData ()
		{
			if (LocalDataManager.LocalDataWrapper == null && Utility.isLocalStorageFileAvailable ())
				Utility.RefreshMemoryDb ();
			return LocalDataManager.LocalDataWrapper;
		}

		public void SaveLanguage (string shortName, Action onSaved)
		{
			BusinessInformation.Language = shortName;
			onSaved ();
		}

		public object getTrainingModeResultFromService () => trainingModeResult;

		public async void getTrainingModeResult (Action onDone)
		{
			trainingModeResult = await ServerClient.GetAsync<TrainingItemVO> ("trainingmode");
			SaveTrainingModeItem (trainingModeResult);
			onDone ();
		}

		public void SaveTrainingModeItem (TrainingItemVO item)
		{
			NSUserDefaults.StandardUserDefaults.SetString (item?.ProductId, "TrainingModeItem");
		}
	}
}
