using System;
using System.Collections.Generic;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A collection of cells under a screen's header; the status bar height (negative on phones) shortens it.
	/// </summary>
	public class RsvpCVTable
	{
		public UICollectionViewController View { get; } = new UICollectionViewController ();

		public readonly List<CellContent> Cells;

		public RsvpCVTable (UIViewController host, List<CellContent> cells, nfloat statusBarHeight)
		{
			Cells = cells;
			host.AddChildViewController (View);
		}
	}
}
