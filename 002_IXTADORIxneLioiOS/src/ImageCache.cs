using System;
using System.Collections.Concurrent;
using System.Net.Http;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Images fetched by their address, kept while the app runs.
	/// </summary>
	public class ImageCache
	{
		static readonly HttpClient http = new HttpClient ();
		readonly ConcurrentDictionary<string, UIImage> images = new ConcurrentDictionary<string, UIImage> ();

		public UIImage RetrieveImage (string url)
		{
			UIImage image;
			return url != null && images.TryGetValue (url, out image) ? image : null;
		}

		/// <summary>
		/// Fetches the image (again when reload is set, else only when not kept) and gives it to the callback on the main thread; null when it could not be had.
		/// </summary>
		public async void RetrieveImage (string url, bool reload, Action<UIImage> callback = null)
		{
			var image = reload ? null : RetrieveImage (url);
			if (image == null && url != null) {
				try {
					image = UIImage.LoadFromData (NSData.FromArray (await http.GetByteArrayAsync (url)));
					if (image != null)
						images[url] = image;
				} catch (Exception e) {
					AppDelegate.LogError (e);
				}
			}
			if (callback != null)
				new NSObject ().BeginInvokeOnMainThread (() => callback (image));
		}
	}
}
