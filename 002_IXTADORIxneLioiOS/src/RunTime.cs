/*
 * Reports split-view mode whenever AppDelegate has a split view controller.
 */
using System;

namespace IXTADOR.IxneLio.iOS
{
	public class RunTime
	{
		public bool IsSplitViewMode (nfloat statusBarHeight) => AppDelegate.SplitViewController != null;
	}
}
