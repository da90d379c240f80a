using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Runner
	{
		public static void RunInMainThread (Action action) => UIApplication.SharedApplication.InvokeOnMainThread (action);
	}
}
