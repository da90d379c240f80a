/*
 * Lets the user pick a board colour scheme and a piece set, previews the combination and shows the
 * mana balance. ViewDidLoad builds the labels, the preview and two SelectionViews, then awaits the
 * user's inventory to mark options owned and the product catalogue to set prices and
 * affordability. Assigning a SelectionView's SelectedOption causes a redraw. Draw looks up that
 * option's index in the controller's arrays, stores it in selectedBoardColorScheme or
 * selectedPieceSet, and calls SelectionStateChanged. That method writes the choice into the shared
 * Model, repaints the preview and enables the "Use these" button only when both choices are
 * affordable. Both option arrays must exist before either view draws.
 */
using System;
using Chess;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business;
using System.Linq;
using System.Collections.Generic;

namespace IXTADOR.IxneLio.iOS
{	
	public class BoardSelectorVC : UIViewController
	{
		readonly Model model;
		static int fenIndex;
		UIButton useTheseButton;
		UILabel manaBalanceLabel;
		UILabel manaTitleLabel;
		UILabel manaTextLabel;
		UIActivityIndicatorView activityIndicator;
		SelectionOption[] boardSelectionOptions;
		int selectedBoardColorScheme;
		SelectionOption[] pieceSelectionOptions;
		int selectedPieceSet;
		BoardPreviewView boardPreview;
		SelectionView pieceSelectionView;
		SelectionView boardSelectionView;


		public BoardSelectorVC()
		{
			model = Model.Instance;
		}

		/// <summary>
		/// Reached from SelectionView.Draw after the selected indices have been updated.
		/// </summary>
		void SelectionStateChanged()
		{
			//The 'Use these!' button, only enabled when the current settings are affordable
			if (boardSelectionOptions[selectedBoardColorScheme].Affordable && pieceSelectionOptions[selectedPieceSet].Affordable)
			{
				useTheseButton.Enabled = true;
				useTheseButton.TitleLabel.Alpha = 1;
			} else
			{
				useTheseButton.Enabled = false;
				useTheseButton.TitleLabel.Alpha = 0.5f;
			}
			// The Model gets the chosen product id and piece prefix here whether or not the button
			// was just enabled.
			model.BoardColorSchemePid = boardSelectionOptions[selectedBoardColorScheme].ProductId;
			model.BoardPrefix = pieceSelectionOptions[selectedPieceSet].PieceSetPrefix;
			boardPreview.DarkSquareColor = boardSelectionOptions[selectedBoardColorScheme].DarkColor;
			boardPreview.LightSquareColor = boardSelectionOptions[selectedBoardColorScheme].LightColor;
			boardPreview.PieceSetPrefix = pieceSelectionOptions[selectedPieceSet].PieceSetPrefix;
			boardPreview.SetNeedsDisplay();
			UpdateManaBalance();
		}

		void UpdateManaBalance()
		{
			manaBalanceLabel.Text = String.Format("{0}", model.ManaBalance);
		}

		/// <summary>
		/// Reads the balance from the shared Model on every appearance.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			UpdateManaBalance();
		}

		/// <summary>
		/// Declared async void: everything before the first await runs synchronously during
		/// loading, while ownership, prices and the final selection are filled in after the network
		/// calls return.
		/// </summary>
		public override async void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Both selections start at the first entry of their arrays.
			selectedBoardColorScheme = 0;
			selectedPieceSet = 0;

			manaTitleLabel = new UILabel(new CGRect(76, 12, 180, 20));
			manaTitleLabel.AutoresizingMask = UIViewAutoresizing.None;
			manaTitleLabel.AutosizesSubviews = false;
			manaTitleLabel.BackgroundColor = UIColor.White;
			manaTitleLabel.LineBreakMode = UILineBreakMode.TailTruncation;
			manaTitleLabel.MinimumFontSize = 10.0f;
			manaTitleLabel.Font = Font.Of(17);
			manaTitleLabel.Text = Strings.ManaTitle;
			Add(manaTitleLabel);

			var useBrainPowerIconView = new UIImageView(new CGRect(28, 13, 46 * Constants.ManaIconScale, 48 * Constants.ManaIconScale));
			useBrainPowerIconView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
			useBrainPowerIconView.AutosizesSubviews = false;
			useBrainPowerIconView.Image = UIImage.FromFile("Images/Icon_Mana.png").Scale(Constants.ManaIconScale);
			Add(useBrainPowerIconView);

			manaBalanceLabel = new UILabel(new CGRect(10, 12, 72, 36));
			manaBalanceLabel.AutoresizingMask = UIViewAutoresizing.None;
			manaBalanceLabel.AutosizesSubviews = false;
			manaBalanceLabel.BackgroundColor = UIColor.White;
			manaBalanceLabel.LineBreakMode = UILineBreakMode.MiddleTruncation;
			manaBalanceLabel.MinimumFontSize = 10.0f;
			manaBalanceLabel.Font = Font.Of(24).Bold();
			UpdateManaBalance();
			Add(manaBalanceLabel);

			//Create preview to show final board selection
			boardPreview = new BoardPreviewView(new CGRect(60, 86, View.Bounds.Width - 120, View.Bounds.Width - 120), true);
			boardPreview.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin;
			boardPreview.ContentMode = UIViewContentMode.Center;
			boardPreview.Frame = new CGRect(60, 86, View.Bounds.Width - 120, View.Bounds.Width - 120);
			View.AddSubview(boardPreview);

			//Create the palettes for skins & pieces
			boardSelectionOptions = new[] {
				new SelectionOption(Constants.DefaultOwnedBoard, Strings.BrilliantGreenBoard, true, 0, true, "#48A34E|#95BF69"),
				new SelectionOption(Constants.DarkVigilantPurpleBoard, Strings.DarkVigilantPurpleBoard, true, 0, true, "#6c6e97|#e8e4f3"),
			};

			// The piece-set constructor sets Owned to false and leaves Affordable false, so the
			// initializers set both explicitly; the metadata becomes PieceSetPrefix.
			pieceSelectionOptions = new[] {
				new SelectionOption(Constants.DefaultOwnedPieces, Strings.CmSimpleBlack, 0, "b") { Owned = true, Affordable = true },
				new SelectionOption(Constants.Trending, Strings.XArrow, 0, "x") { Owned = true, Affordable = true },
			};

			//Prepare selector views
			boardSelectionView = new SelectionView(this, boardSelectionOptions[selectedBoardColorScheme], new CGRect(11, 84, 100, View.Bounds.Width - 120), SelectionStateChanged);
			boardSelectionView.NavigateToStore = NavigateStoreDetails;
			pieceSelectionView = new SelectionView(this, pieceSelectionOptions[selectedPieceSet], new CGRect(11, 84, 100, View.Bounds.Width - 120), SelectionStateChanged);
			pieceSelectionView.NavigateToStore = NavigateStoreDetails;
			Add(boardSelectionView);
			Add(pieceSelectionView);

			//Set SelectorViews options
			boardSelectionView.Frame = new CGRect(11, boardPreview.Frame.Bottom + 26, View.Bounds.Width - 20, View.Bounds.Width / 2 - 60);
			pieceSelectionView.Frame = new CGRect(11, boardSelectionView.Frame.Bottom + 30, View.Bounds.Width - 20, View.Bounds.Width / 2 - 60);

			useTheseButton = new UIButton(new CGRect(11, pieceSelectionView.Frame.Bottom + 20, View.Bounds.Width - 20, 44));
			Add(useTheseButton);

			UpdateManaBalance();

            // Starts empty so the pricing loops still run if the catalogue is never fetched;
            // options then keep their constructed prices.
            List<LocalizedProduct> products = new List<LocalizedProduct>();
            
			var doneInventories = new List<Inventory>() ;
			// Any exception in either service call skips the rest of this block, but ownership
			// marks already made stay set.
			try {
				var boardPkgService = new BoardPackagesService();
				var boardPkgInvResult = await boardPkgService.GetAsync(model.UserInfo.AccessToken);
				doneInventories = boardPkgInvResult.Items;
				foreach (var invResult in doneInventories) {
					// Inventory items of any other type are ignored.
					if (invResult.Type == Inventory.Constants.BoardColorType) {
						// Board ownership is matched on the inventory Pid "dark|light"; an
						// unmatched Pid leaves ownedBoard null and marks nothing.
						var ownedBoard = boardSelectionOptions.Where(
							x => invResult.Pid == x.DarkColor + "|" + x.LightColor
						).FirstOrDefault();
						if (ownedBoard != null)
							ownedBoard.Owned = true;
					} else if (invResult.Type == Inventory.Constants.PieceType) {
						// A piece set counts as owned when its prefix equals the inventory Pid;
						// only the first match is marked.
						var pieceOwned = pieceSelectionOptions.Where(
							x => x.PieceSetPrefix == invResult.Pid
						).FirstOrDefault();
						if (pieceOwned != null)
							pieceOwned.Owned = true;
					}
				}

				var BoardprodService = new ProductCatalogService();
				var BoardProdResult = await BoardprodService.GetProductsAsync();
				products = BoardProdResult.Products;

			} catch (Exception ex) {
				 // No internet connection handled on backend
			}

			//Assign prices
			foreach (var bOption in boardSelectionOptions) {
				// The catalogue price is a string parsed as an integer. Affordability compares it
				// with the balance, e.g. a balance of 40 against a price of 50 gives false.
				var foundCProd = products.Where(x => x.INAppProductId == bOption.ProductId).FirstOrDefault();
				if (foundCProd != null)
					bOption.Price = int.Parse(foundCProd.Price);
				bOption.Affordable = model.ManaBalance >= bOption.Price;
			}

			foreach (var pOption in pieceSelectionOptions) {
				var foundCProd = products.Where(x => x.INAppProductId == pOption.ProductId).FirstOrDefault();
				if (foundCProd != null)
					pOption.Price = int.Parse(foundCProd.Price);
				pOption.Affordable = model.ManaBalance >= pOption.Price;
			}
		   
			 //Select the option radio cells
			boardSelectionView.SelectedOption = model.BoardSkin?[0] ?? boardSelectionOptions[selectedBoardColorScheme];
			pieceSelectionView.SelectedOption = model.BoardSkin?[1] ?? pieceSelectionOptions[selectedPieceSet];
		}	 
		void NavigateStoreDetails(string productId)
		{
			// Find returns null when no localized product has that Pid, and the details screen
			// then receives null.
			var vc = (ShopDetailsVC)Constants.MainStoryboard.InstantiateViewController("ShopDetailsVC");
			vc.product = Utils.GetLocalizedProducts().Find(p => p.Pid == productId);
			NavigationController.PushViewController(vc, true);
			return;
		}

		public override void ViewWillAppear(bool animated)
		{
			//Update Button text
			useTheseButton.SetTitle(Strings.Wear, UIControlState.Normal);
		}

		/// <summary>
		/// One type serves both kinds of option: board schemes use the colour constructor, and
		/// piece sets use the prefix constructor.
		/// </summary>
		public class SelectionOption
		{
			public SelectionOption(string pid, string name, bool owned, int price, bool affordable, string metaData)
			{
				this.ProductId = pid;
				// The metadata must contain a '|' to separate the two colours, e.g.
				// "#6c6e97|#e8e4f3" gives DarkColor "#6c6e97" and LightColor "#e8e4f3".
				var split = metaData.Split('|');
				this.DarkColor = split[0];
				this.LightColor = split[1];
				this.Name = name;
				this.Owned = owned;
				this.Price = price;
				this.Affordable = affordable;
			}

			/// <summary>
			/// Leaves DarkColor and LightColor null and Affordable false.
			/// </summary>
			public SelectionOption(string pid, string name, int price, string metaData = null)
			{
				this.ProductId = pid;
				this.PieceSetPrefix = metaData;
				this.Name = name;
				this.Owned = false;
				this.Price = price;

			}

			public string ProductId { get; private set; }

			public string Name { get; set; }

			public bool Owned { get; set; }

			public int Price { get; set; }

			public bool Affordable { get; set; }

			public string DarkColor { get; private set; }

			public string LightColor { get; private set; }

			public string PieceSetPrefix { get; private set; }
		}

		/// <summary>
		/// Draws one option's name, an "own" label when the option is owned, and a price button
		/// when it is not owned.
		/// </summary>
		public class SelectionView : UIView	 
		{
			SelectionOption selectedOption;
			UILabel titleLabel;
			UILabel ownLabel;
			UIButton priceButton;
			public Action<string> NavigateToStore;
			public Action SelectionStateChanged;
			BoardSelectorVC boardSelectorController;


			public SelectionView(BoardSelectorVC controller, SelectionOption selectedOption, CGRect frame, Action selectionChanged)
			{
				SelectionStateChanged = selectionChanged; 
				BackgroundColor = UIColor.FromWhiteAlpha(0.15f, 0.25f);
				Layer.CornerRadius = 4;

				boardSelectorController = controller;
				this.selectedOption = selectedOption;
				titleLabel = new UILabel(new CGRect(10, 5, 100, 20));
				titleLabel.Font = Font.Of(13);
				titleLabel.TextColor = UIColor.White;
				AddSubview(titleLabel);
			}

			/// <summary>
			/// The setter exists only to trigger a redraw; the real state sync happens in Draw.
			/// </summary>
			public SelectionOption SelectedOption {
				set {
					selectedOption = value;
					SetNeedsDisplay();
				}
			}

			/// <summary>
			/// Matches options by reference against both controller arrays. Only the controller's
			/// own board view triggers an update from the board loop, and only its piece view from
			/// the piece loop. E.g. if boardSelectionOptions[1] is selected,
			/// selectedBoardColorScheme becomes 1 and SelectionStateChanged runs. An option in
			/// neither array leaves both indices unchanged.
			/// </summary>
			public override void Draw(CGRect rect)
			{
				for (int i = 0; i < boardSelectorController.boardSelectionOptions.Length; i++) {
					if (boardSelectorController.boardSelectionOptions[i] == selectedOption) {
						boardSelectorController.selectedBoardColorScheme = i;
						if (boardSelectorController.boardSelectionView == this)
							boardSelectorController.SelectionStateChanged();
						break;
					}
				}

				for (int i = 0; i < boardSelectorController.pieceSelectionOptions.Length; i++) {
					if (boardSelectorController.pieceSelectionOptions[i] == selectedOption) {
						boardSelectorController.selectedPieceSet = i;
						if (boardSelectorController.pieceSelectionView == this)
							boardSelectorController.SelectionStateChanged();
						break;
					}
				}
				// Subviews are rebuilt after the index sync so they reflect the option just
				// matched.
				CreateSubviews();
			}

			/// <summary>
			/// Runs on every draw and replaces the label and button subviews of the earlier draw.
			/// </summary>
			void CreateSubviews()
			{
				titleLabel.Text = selectedOption.Name;
				// These are null on the first draw; on later draws they remove the label and
				// button made by the previous draw.
				ownLabel?.RemoveFromSuperview();
				priceButton?.RemoveFromSuperview();

				float labelSize = 11;
				ownLabel = new UILabel(new CGRect(11, 25, 160, 20));
				ownLabel.Font = Font.Of(labelSize);
				ownLabel.TextColor = UIColor.White;
				if (selectedOption.Owned == true) {
					ownLabel.Text = Strings.Own;
					AddSubview(ownLabel);
				}

				// Placed 80 points in from the view's right edge, using the frame width at draw
				// time.
				priceButton = new UIButton(new CGRect(Frame.Width - 80, 11, 70, 35));
				priceButton.TouchUpInside += OnClickButton;
				priceButton.BackgroundColor = new UIColor(red: 0.87f, green: 0.69f, blue: 0.29f, alpha: 1.00f);
				priceButton.SetTitle(selectedOption.Price.ToString(), UIControlState.Normal);

				// An unaffordable price is shown with a bullet prefix, and the button is disabled
				// and half transparent.
				if (!selectedOption.Affordable) {
					priceButton.SetTitle("• • • " + selectedOption.Price.ToString(), UIControlState.Normal);
					priceButton.Enabled = false;
					priceButton.Alpha = 0.5f;
				}

				// An owned option shows only the "own" label and never a price button.
				if (selectedOption.Owned == false) {
					AddSubview(priceButton);
				}
			}

			void OnClickButton(object sender, EventArgs e)
			{
				Console.WriteLine("OnClickButton() called");
				Console.WriteLine("  Selected ProductId: "+selectedOption.ProductId);
				// Nothing happens on tap unless the controller has set NavigateToStore, which
				// receives the selected option's product id.
				if (NavigateToStore != null)
					NavigateToStore(selectedOption.ProductId);
			}
		}
	}
}
