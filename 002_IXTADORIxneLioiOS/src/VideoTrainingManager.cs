using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Net;
using Newtonsoft.Json;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Loads the training-video collection of a store country from the server; items bought on this device stay unlocked.
	/// </summary>
	public class VideoTrainingManager
	{
		static readonly HttpClient http = new HttpClient ();

		public VideoCollection Collection { get; private set; }

		public void LoadCollectionVideos (string country)
		{
			var json = Task.Run (() => http.GetStringAsync (new System.Uri (ServerClient.Address, "collectionvideos?country=" + System.Uri.EscapeDataString (country ?? "")))).Result;
			var collection = JsonConvert.DeserializeObject<VideoCollection> (json);
			foreach (var item in collection.Items)
				item.Unlocked |= NSUserDefaults.StandardUserDefaults.BoolForKey ("TrainingUnlocked" + item.ProductId);
			Collection = collection;
		}
	}

	/// <summary>
	/// The training videos on this device, in its documents folder.
	/// </summary>
	public class VideoService
	{
		/// <summary>The App Store's last price: the user's store country is its country.</summary>
		public ITunesPrice StorePrice { get; set; }

		public string iTunesCountry => StorePrice?.CountryCode;

		public IEnumerable<string> GetAllDownloadedTrainingVideos ()
		{
			return Session.CurrentMission.Items.Select (item => Path.Combine (Model.Instance.workingDocsDir, item.VideoFilename ?? "")).Where (File.Exists);
		}

		public StoredVideo? GetDownloadedVideosOrStorediCloudUrl (string url, string thumbnailFilename)
		{
			var item = Session.CurrentMission.Items.FirstOrDefault (i => i.ThumbnailFilename == thumbnailFilename);
			if (item == null || !File.Exists (Path.Combine (Model.Instance.workingDocsDir, item.VideoFilename ?? "")))
				return null;
			return new StoredVideo { Video = new StoredVideoFile { PID = item.ProductId, name = item.Title } };
		}
	}

	public struct StoredVideo
	{
		public StoredVideoFile Video;
	}

	public class StoredVideoFile
	{
		public string PID;

		public string name;
	}
}
