/*
 * Holds the list of board options a selection view is built on, each option an immutable record of
 * name, ownership, price and affordability set once in its constructor.
 */
namespace IXTADOR.IxneLio.iOS
{
	using CoreGraphics;
	using System.Collections.Generic;
	using UIKit;
	using IXTADOR.IxneLio.Shared.Business;

	public class BoardSelectionView : UIView
	{
		private readonly List<BoardSelectionOption> options;
		private BoardSelectionOption selectedOption;
		private int selectedOptionIndex;
		private UILabel titleLabel;
		private UILabel priceLabel;

		public BoardSelectionView(List<BoardSelectionOption> options, string defaultOption, CGRect frame) : base(frame)
		{
			// The list is kept by reference, so later changes the caller makes to it show here.
			this.options = options;
		}

		public override void Draw(CGRect rect)
		{
			base.Draw(rect);
		}

		public class BoardSelectionOption
		{
			public BoardSelectionOption(string name, bool owned, int price, bool affordable)
			{
				Name = name;
				Owned = owned;
				Price = price;
				Affordable = affordable;
			}

			public string Name { get; private set; }

			public bool Owned { get; private set; }

			public int Price { get; private set; }

			public bool Affordable { get; private set; }
		}
	}
}
