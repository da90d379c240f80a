/*
 * Static helpers for training videos held by the shared video service. AppendTrainingItems turns
 * each training item that has a downloaded or stored video into a shop LocalizedProduct.
 * UpdateItems asks the training manager to load collection videos for the service's iTunes
 * country. DeleteVideos removes every downloaded training video through Filesystem.
 */
using IXTADOR.IxneLio.Shared.Business;
using System.Collections.Generic;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Storage;
using IXTADOR.IxneLio.Shared.Services;
using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	public static class TrainingVideo
	{
		private static void AppendTrainingItems(List<LocalizedProduct> products, List<TrainingItemVO> trainingItems, bool allowPurchase, int difficulty)
		{
			foreach (var item in trainingItems)
			{
				// An item whose thumbnail maps to no video, or to a null result, is skipped.
				var video = SharedService.VideoService.GetDownloadedVideosOrStorediCloudUrl(null, item.ThumbnailFilename)?.Video;
				if (video != null)
				{
					// Without a description, the thumbnail file name minus its extension is shown
					// instead.
					var description = item.Description ?? Filesystem.FilenameWithoutExtension(item.ThumbnailFilename);
					// allowPurchase picks the price text "free" or "locked". The image URL joins
					// the server endpoint and item.ImageUrl with a slash.
					products.Add(new LocalizedProduct(video.PID, video.name, allowPurchase ? "free" : "locked", description, imageUrl: ServerUtil.ServerEndPoint + '/' + item.ImageUrl, color: "00A535"));
				}
			}
		}

		public static void UpdateItems()
		{
			SharedService.VideoTrainingManager.LoadCollectionVideos(SharedService.VideoService.iTunesCountry);
		}

		public static void DeleteVideos()
		{
			foreach (var training in SharedService.VideoService.GetAllDownloadedTrainingVideos())
			{
				Filesystem.Remove(training);
			}
		}

		private class VideoMetadata
		{
			public VideoMetadata() { }

			public bool free { set; get; }

			public int difficulty { set; get; }

			public string imageFilename { set; get; }

			public string thumbnailFilename { set; get; }

			public string videoFilename { set; get; }

			public int secondsLength { set; get; }

			public string url { set; get; }

			public string password { set; get; }
		}
	}
}
