using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Font
	{
		public static UIFont Of(nfloat size) => UIFont.FromName("Lato-Regular", size);
	}
}
