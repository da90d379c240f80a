/*
 * Runs actions on the main thread by handing them to InvokeOnMainThread on the NSObject given at
 * construction.
 */
using System;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public class DispatchAdapter: IDispatchOnUIThread
	{
		public readonly NSObject owner;

		public DispatchAdapter ( NSObject owner )
		{
			this.owner = owner;
		}

		public void Invoke ( Action action )
		{
			owner.InvokeOnMainThread (action);
		}
	}
}
