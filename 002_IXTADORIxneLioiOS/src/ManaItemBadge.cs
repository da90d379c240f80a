using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The count of an item paid with mana (such as hint savers) on its button.
	/// </summary>
	public class ManaItemBadge : UILabel
	{
		int count;
		Action<int> onCountChanged;
		Action onBuy;

		public ManaItemBadge(CGRect frame) : base(frame)
		{
			TextAlignment = UITextAlignment.Center;
			Hidden = true;
		}

		public void SetHintActive(int count, Action<int> onCountChanged, Action onBuy)
		{
			this.count = count;
			this.onCountChanged = onCountChanged;
			this.onBuy = onBuy;
			Text = count.ToString();
			Hidden = count <= 0;
		}

		/// <summary>Spends one item; when none is left, offers to buy more and returns false.</summary>
		public bool Use()
		{
			if (count <= 0)
			{
				onBuy?.Invoke();
				return false;
			}
			SetHintActive(count - 1, onCountChanged, onBuy);
			onCountChanged?.Invoke(count);
			return true;
		}
	}
}
