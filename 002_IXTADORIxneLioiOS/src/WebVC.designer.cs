using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	partial class WebVC
	{
		[Outlet]
		UIImageView web_back_image { get; set; }

		class WebViewDelegate : UIWebViewDelegate
		{
			public WebViewDelegate(WebVC owner)
			{
			}
		}
	}
}
