namespace IXTADOR.IxneLio.iOS
{
	using CoreGraphics;
	using Foundation;
	using IXTADOR.IxneLio.Shared.Business;
	using IXTADOR.IxneLio.Shared.Business.CustomApi;
	using System;
	using System.Drawing;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using UIKit;

	public partial class MeterView : UIView
	{
		private BoardVC boardVC;
		private UIButton btnMeter;
		private int meterState;

		private UIView meterView;
		private UIView coverView;

		public UIView bubbleView;
		private UIImageView lockImageView;
		private UIImageView needleImageView;
		private UIImageView bubbleImageView;
		private UILabel losingLabel;
		private UILabel winningLabel;
		private float needleSize;
		private float sectionWidth;
		private int? score;

		public UIButton hintButton;
		public UIButton undoButton;

		private readonly float meterHeight;
		private readonly float meterWidth;
		private readonly float meterX;
		private readonly float meterY;
		private Model model;
		private static Action resetActiveHintsCallback;

		public MeterView(BoardVC board, CGRect rect, int? magnometerScore) : base(rect)
		{
			boardVC = board;
			score = magnometerScore;
			meterHeight = (float)rect.Height - 60.0F;
			meterWidth = (float)rect.Width - 60.0F;
			meterX = 30.0f;
			meterY = 90.0f;
			meterView = new UIView();
			model = Global.controllerCenter.Model;

			hintButton = new UIButton(new CGRect(rect.Width - 110, 5, 50, 40));
			hintButton.SetTitle(Strings.Hint, UIControlState.Normal);
			HintButtonBadge = new ManaItemBadge(new CGRect(rect.Width - 70, 0, 20, 20));
			hintButton.AddSubview(HintButtonBadge);
			undoButton = new UIButton(new CGRect(rect.Width - 55, 5, 50, 40));
			undoButton.SetTitle(Strings.Undo, UIControlState.Normal);
			undoButton.Hidden = true;
			UndoButtonBadge = new ManaItemBadge(new CGRect(rect.Width - 15, 0, 20, 20));
			undoButton.AddSubview(UndoButtonBadge);
			AddSubview(undoButton);
		}

		private void hideBubbleView()
		{
			if (bubbleView != null)
				bubbleView.Hidden = true;
		}

		public ManaItemBadge HintButtonBadge { get; private set; }

		public ManaItemBadge UndoButtonBadge { get; private set; }

		public void Refresh(int? magnometerScore)
		{
			score = magnometerScore;

#if PAID_RELEASE
			removeExistingElements();
			btnMeter = new UIButton();
			btnMeter.Frame = new RectangleF(meterX, meterY, meterWidth, meterHeight);
			btnMeter.TouchUpInside += onClickMeter;
			this.AddSubview(btnMeter);
			createLockedMeter(false);
#else
			removeExistingElements();
			if (!Utils.IsUpgraded())
			{
				btnMeter = new UIButton();
				btnMeter.Frame = new RectangleF(meterX, meterY, 
					meterWidth, meterHeight);
				btnMeter.TouchUpInside += onClickMeter;
				this.AddSubview(btnMeter);
				createLockedMeter(false);
			}
			else
			{
				createActiveMeter();
			}
#endif
			AddButtons();
		}

		private void createLockedMeter(bool isPurchased)
		{
			coverView = new UIView();
			coverView.Frame = new RectangleF(0, 0, (float)meterView.Frame.Width, meterHeight);
			coverView.BackgroundColor = Colors.CLEAR;
			coverView.Hidden = true;
			coverView.Layer.ZPosition = -100;
			
			UIImageView lockImageView = new UIImageView();
			lockImageView.Image = UIImage.FromBundle("lock.png");
			lockImageView.Frame = new RectangleF((float)(coverView.Frame.Width * 0.5 - 25), 20F, 50.0F, 50.0F);

			needleImageView = new UIImageView();
			needleImageView.Image = UIImage.FromBundle("meter_needle.png");
			needleImageView.Frame = new RectangleF((float)(coverView.Frame.Width * 0.5 - 10), 55F, 
				meterHeight * 0.4F, 42F);
			needleImageView.Layer.AnchorPoint = new CGPoint(0.5, 1.0F);
		}

		private void createActiveMeter()
		{
			Utils.StartTimeIntervalLoggingScoreChange();
			boardVC.MarkMeterActive();
			
			// Magnometer
			this.meterView.Frame = new RectangleF(meterX, meterY, meterWidth, meterHeight);
			this.meterView.BackgroundColor = Colors.BAR_TOP;
			this.meterView.UserInteractionEnabled = true;
			this.meterView.Layer.BorderColor = Colors.BAR_BORDER.CGColor;
			this.meterView.Layer.BorderWidth = 4.0F;
			this.meterView.Layer.ZPosition = 100.0F;
			this.meterView.Layer.CornerRadius = 15.0F;
			this.meterView.Layer.MasksToBounds = true;
			this.AddSubview(this.meterView);
		}

		private void AddButtons()
		{
#if PAID_RELEASE
			this.AddSubview(this.hintButton);
			this.HintButtonBadge.SetHintActive(model.TotalNumOfActiveHintsWithRemoveAds - 1,
				new Action<int>((removeAds) =>
				{
					Action updateCallback = new Action(() =>
					{
						Global.controllerCenter.DataCacheManager.SetRemoveAdsActiveHints(removeAds);
					});

					model.UpdateHintsSaverBadge(removeAds, updateCallback);
				}),
				new Action(() =>
				{
					Action purchaseHintSaverCallback = new Action(() =>
					{
						resetActiveHintsCallback();
						model.TotalNumOfActiveHintsWithRemoveAds = Global.controllerCenter.DataCacheManager.GetRemoveAdsActiveHints();
						HintButtonBadge.SetHintActive(Global.controllerCenter.DataCacheManager.GetRemoveAdsActiveHints(), null, null);
					});

					resetActiveHintsCallback = new Action(() =>
					{
						Global.controllerCenter.serverCall.ResetRemoveAdsActiveHint(Shared.Controller.ApiRequestType.ResetRemoveAdsActiveHints, Shared.Controller.ApiEndPoint.ResetRemoveAdsActiveHint, purchaseHintSaverCallback);
					});

					if (!Utils.IsUpgraded())
					{
						onClickMeter(null, null);
					}
					else
					{
						this.boardVC.PurchaseMessage.Instance().ShowMessage(GameStrings.Get("HINT_SAVER"),
							GameStrings.Get("HINT_SAVER_INFO"), Products.OneHintSaverPuzzlePack, new Action(resetActiveHintsCallback));
					}
				}));
#else
			if (Utils.IsUpgraded())
			{
				this.AddSubview(this.hintButton);
				this.HintButtonBadge.SetHintActive(model.TotalNumOfActiveHintsWithUpgrade - 1,
					new Action<int>((upgraded) =>
					{
						Action updateCallback = new Action(() =>
						{
							Global.controllerCenter.DataCacheManager.SetUpgradedActiveHints(upgraded);
						});

						model.UpdateHintsSaverBadge(upgraded, updateCallback);
					}),
					new Action(() =>
					{
						Action purchaseHintSaverCallback = new Action(() =>
						{
							resetActiveHintsCallback();
							model.TotalNumOfActiveHintsWithUpgrade = Global.controllerCenter.DataCacheManager.GetUpgradedActiveHints();
							HintButtonBadge.SetHintActive(Global.controllerCenter.DataCacheManager.GetUpgradedActiveHints(), null, null);
						});

						resetActiveHintsCallback = new Action(() =>
						{
							Global.controllerCenter.serverCall.ResetUpgradedActiveHint(Shared.Controller.ApiRequestType.ResetUpgradedActiveHints, Shared.Controller.ApiEndPoint.ResetUpgradedActiveHint, purchaseHintSaverCallback);
						});

						Utils.GetLocalizedStrings(new Action(() =>
						{
							LocalizedProduct hintSaverItem = Utils.GetLocalizedProducts().Where((lp) => lp.Pid == Utils.GetProductId(Products.OneHintSaverPuzzlePack)).FirstOrDefault();
							boardVC.NeedPurchase("Hints", resetActiveHintsCallback, ProductTypes.Consumable, hintSaverItem);
						}));
					}));
			}
#endif
		}

		private void removeExistingElements()
		{
			if (coverView != null)
			{
				coverView.RemoveFromSuperview();
			}

			if (btnMeter != null)
			{
				btnMeter.RemoveFromSuperview();
			}

			hideBubbleView();
		}

		private async void onClickMeter(object sender, EventArgs args)
		{
			if (Utils.IsUpgraded()) return;

			boardVC.NeedPurchase(GameStrings.Get("MAGNOMETER"), () => OnPurchaseCompleted(sender, args), ProductTypes.Unlock, null);
		}

		public void MoveNeedle(int? score)
		{
			this.score = score;
			int oldSection = meterState;
			int newSection = DataGetter.GetSectionFromScore((int)score);
			float newX = 0;

			Utils.GetIndexFromScore(newSection);

			if (newSection < oldSection)
			{
				if (newSection == 1 && oldSection > 1)
				{
					newSection = 1;
				}

				if (newSection == 0 && oldSection > 0)
				{
					newSection = 0;
				}
			}

			meterState = newSection;
			newX = 15.0F + (newSection * sectionWidth);

		}

		public void SetUndoButtonActive(bool isActive)
		{
			undoButton.Hidden = !isActive;
		}

		// Brings back the buttons a tutorial hid.
		public void showButtons()
		{
			undoButton.Hidden = false;
			hintButton.Hidden = false;
		}

		public void SetHintButtonActive(bool isActive)
		{
			hintButton.Hidden = !isActive;
		}

		private void OnPurchaseCompleted(object sender, EventArgs e)
		{
			Refresh(score);
		}
	}
}
