using System;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The owner field is readonly and public, so it cannot change after construction.
	/// </summary>
	public class DispatchAdapter: IDispatchOnUIThread
	{
		public readonly NSObject owner;

		public DispatchAdapter ( NSObject owner )
		{
		}

		/// <summary>
		/// The body is empty, so the given action is never run.
		/// </summary>
		public void Invoke ( Action action )
		{
		}
	}
}
