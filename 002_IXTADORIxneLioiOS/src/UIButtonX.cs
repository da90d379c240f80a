using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class UIButtonX
	{
		public static UIFont PTSansMiddle (nfloat size) => UIFont.FromName ("PTSans-Regular", size);

		public static UIFont PTSansBold (nfloat size) => UIFont.FromName ("PTSans-Bold", size);
	}
}
