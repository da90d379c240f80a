/*
 * Draws one player's panel for a chess game: the player's picture and name on the left half, the
 * opponent-colour pieces already taken on the right, and a box for the last piece taken. The
 * Position setter turns the game's captured pieces into image numbers 1 to 12 and hands the shared
 * list to CapturedPiecesView. That view draws the pieces one by one or, once KingCapThresholdScore
 * sees enough material, grouped with counts. CollectScore rebuilds the last-taken box for a given
 * capture index. Mana views are built lazily by the ManaBalance setter and count up to the new
 * value, and both nested views load their piece pictures per language into static arrays.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;
using Chess;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
    public class PlayerView : UIView
    {
        /// <summary>
        /// Box showing a single piece picture: number 0 draws pieceImages[0], and any other number
        /// n draws pieceImages[n - 1] with a larger inset.
        /// </summary>
        private class LastCapturedPieceView : UIView
        {
            /// <summary>
            /// Image number to draw; the owner sets it and then calls SetNeedsDisplay.
            /// </summary>
            internal int piece = 0;
            public LastCapturedPieceView(int capturedPiece, CGRect frame) : base(frame)
            {
                BackgroundColor = UIColor.White;
                piece = capturedPiece;
                LoadPieceImages();
                // Each instance adds its own observer, and each observer reloads the shared static
                // array when the language notification is posted.
                NSNotificationCenter.DefaultCenter.AddObserver("LangugageChanges", a =>
                {
                    LoadPieceImages();
                });
            }

            /// <summary>
            /// Shared by all instances of this class, so one load serves every box.
            /// </summary>
            static UIImage[] pieceImages;
            void LoadPieceImages()
            {
                // pt-BR loads twelve pictures (indices 0 to 5 from the BR names, 6 to 11 from the
                // PT names); every other language loads six, so image numbers 7 to 12 then have no
                // picture.
                var numberOfImages = 6;
                if (Utils.Language == "pt-BR")
                {
                    numberOfImages = 12;
                }
                pieceImages = new UIImage[numberOfImages];

                if (Utils.Language == "pt-BR")
                {
                    pieceImages[0] = UIImage.FromBundle("PeaoBR");
                    pieceImages[1] = UIImage.FromBundle("TorreBR");
                    pieceImages[2] = UIImage.FromBundle("CavaloBR");
                    pieceImages[3] = UIImage.FromBundle("BispoBR");
                    pieceImages[4] = UIImage.FromBundle("RainhaBR");
                    pieceImages[5] = UIImage.FromBundle("ReiBR");
                    pieceImages[6] = UIImage.FromBundle("PeaoPT");
                    pieceImages[7] = UIImage.FromBundle("TorrePT");
                    pieceImages[8] = UIImage.FromBundle("CavaloPT");
                    pieceImages[9] = UIImage.FromBundle("BispoPT");
                    pieceImages[10] = UIImage.FromBundle("RainhaPT");
                    pieceImages[11] = UIImage.FromBundle("ReiPT");
                }
                else
                {
                    pieceImages[0] = UIImage.FromBundle("Peao");
                    pieceImages[1] = UIImage.FromBundle("Torre");
                    pieceImages[2] = UIImage.FromBundle("Cavalo");
                    pieceImages[3] = UIImage.FromBundle("Bispo");
                    pieceImages[4] = UIImage.FromBundle("Rainha");
                    pieceImages[5] = UIImage.FromBundle("Rei");
                }
            }

            public override void Draw(CGRect frame)
            {
                // Numbers above the array length draw nothing, not even the border.
                if (piece > pieceImages.Length)
                    return;

                var context = UIGraphics.GetCurrentContext();
                context.SetGrayStrokeColor(Utils.IPad ? 0.5f : 0.5f, 1);
                context.SetLineWidth(Utils.IPad ? 2 : 1);
                context.StrokeRect(Bounds);

                // Number 0 uses the first picture, inset 8 points on the top and left and 4 points
                // on the bottom and right.
                if (piece == 0)
                {
                    UIImage i = pieceImages[piece];
                    i.Draw(new CGRect(Bounds.X + 8, Bounds.Y + 8, Bounds.Width - 12, Bounds.Height - 12));
                    return;
                }

                // Example on iPhone: a 35 by 30 box draws the picture at (8, 8) sized 15 by 10; on
                // iPad the inset is 15 and the size shrinks by 40 and 38.
                UIImage image = pieceImages[piece - 1];

                image.Draw(new CGRect(Bounds.X + (Utils.IPad ? 15 : 8), Bounds.Y + (Utils.IPad ? 15 : 8), Bounds.Width - (Utils.IPad ? 40 : 20), Bounds.Height - (Utils.IPad ? 38 : 20)));
            }
        }

        /// <summary>
        /// Strip of taken pieces, drawn either one picture per piece in kind order or, when
        /// collapseCapturedPieces is set, one picture per distinct number with its count, laid out
        /// from the right edge.
        /// </summary>
        private class CapturedPiecesView : UIView
        {
            /// <summary>
            /// List shared with PlayerView, which refills it in place; only Draw reads it, so a
            /// change shows after SetNeedsDisplay.
            /// </summary>
            internal List<int> pieces;
            bool collapseCapturedPieces = false;
            /// <summary>
            /// The border grey and the spacing values below are picked once from Utils.IPad in the
            /// constructor.
            /// </summary>
            float borderGray;

            float fontSize;
            float pieceMargin;
            float pieceY;
            float multiplierMargin;

            /// <summary>
            /// Its own static array, separate from LastCapturedPieceView's, loaded with the same
            /// per-language contents.
            /// </summary>
            static UIImage[] pieceImages;
            public CapturedPiecesView(List<int> capturedPieces, CGRect frame, bool collapseCapturedPieces = false) : base(frame)
            {
                BackgroundColor = UIColor.White;
                this.collapseCapturedPieces = collapseCapturedPieces;
                borderGray = Utils.IPad ? 0.85f : 0.5f;
                fontSize = Utils.IPad ? 20 : 14;
                pieceMargin = Utils.IPad ? 2 : 1;
                pieceY = Utils.IPad ? 9 : 5;
                multiplierMargin = Utils.IPad ? 20 : 10;
                pieces = capturedPieces;
                LoadPieceImages();
                NSNotificationCenter.DefaultCenter.AddObserver("LangugageChanges", a =>
                {
                    LoadPieceImages();
                });
            }

            void LoadPieceImages()
            {
                var numberOfImages = 6;
                if (Utils.Language == "pt-BR")
                {
                    numberOfImages = 12;
                }
                pieceImages = new UIImage[numberOfImages];

                if (Utils.Language == "pt-BR")
                {
                    pieceImages[0] = UIImage.FromBundle("PeaoBR");
                    pieceImages[1] = UIImage.FromBundle("TorreBR");
                    pieceImages[2] = UIImage.FromBundle("CavaloBR");
                    pieceImages[3] = UIImage.FromBundle("BispoBR");
                    pieceImages[4] = UIImage.FromBundle("RainhaBR");
                    pieceImages[5] = UIImage.FromBundle("ReiBR");
                    pieceImages[6] = UIImage.FromBundle("PeaoPT");
                    pieceImages[7] = UIImage.FromBundle("TorrePT");
                    pieceImages[8] = UIImage.FromBundle("CavaloPT");
                    pieceImages[9] = UIImage.FromBundle("BispoPT");
                    pieceImages[10] = UIImage.FromBundle("RainhaPT");
                    pieceImages[11] = UIImage.FromBundle("ReiPT");
                }
                else
                {
                    pieceImages[0] = UIImage.FromBundle("Peao");
                    pieceImages[1] = UIImage.FromBundle("Torre");
                    pieceImages[2] = UIImage.FromBundle("Cavalo");
                    pieceImages[3] = UIImage.FromBundle("Bispo");
                    pieceImages[4] = UIImage.FromBundle("Rainha");
                    pieceImages[5] = UIImage.FromBundle("Rei");
                }
            }

            public override void Draw(CGRect frame)
            {
                // A null or empty list draws nothing, border included.
                if (pieces == null || pieces.Count == 0)
                    return;

                var context = UIGraphics.GetCurrentContext();
                context.SetGrayStrokeColor(borderGray, 1);
                context.SetLineWidth(1);
                context.StrokeRect(Bounds);

                if (collapseCapturedPieces)
                {
                    // Only numbers 1 to 12 are grouped; groups keep the order in which each number
                    // first appears in the list.
                    var items = pieces.Where(c => c >= 1 && c <= 12).GroupBy(c => c);

                    // Drawing starts 20 points in from the right of the rect passed to Draw and
                    // moves left.
                    var rightPosition = frame.Width - 20;

                    // Groups are walked last-first, so the number that appeared first ends up
                    // leftmost. Example: [1, 1, 3] gives groups 1 (two) and 3 (one); 3 is drawn
                    // first at the right with count "1", then 1 to its left with count "2".
                    foreach (var itemGroup in items.Reverse())
                    {
                        var item = itemGroup.First();
                        // A number with no picture (7 to 12 outside pt-BR) skips the whole group,
                        // count included.
                        if (item - 1 >= pieceImages.Length)
                            continue;
                        var pieceImage = pieceImages[item - 1];

                        // An extra gap is left between the count and the picture only when the
                        // count is above one.
                        var margin = itemGroup.Count() - 1 > 0 ? multiplierMargin : 0;

                        var pieceNumber = (float)itemGroup.Count();
                        string t = ((int)pieceNumber).ToString();
                        UIFont font = UIFont.FromName("Lato-Regular", fontSize);
                        CGSize s = t.StringSize(font);

                        // The count is right-aligned at rightPosition and vertically centred at
                        // half (iPad) or 48% (iPhone) of the height.
                        t.DrawString(new CGPoint(rightPosition - s.Width, (Utils.IPad ? Bounds.Height * 0.5f : Bounds.Height * 0.48f) - s.Height / 2), font);
                        rightPosition -= s.Width + margin;

                        // The 20-point picture starts 15 points left of the position, so it
                        // reaches 5 points past it; the next group then begins 15 minus
                        // pieceMargin further left.
                        pieceImage.Draw(new CGRect(rightPosition - 15, 5, 20, 24));

                        rightPosition -= 15 - pieceMargin;
                    }
                }
                else
                {
                    // The ungrouped layout starts 10 (iPhone) or 20 (iPad) points from the left,
                    // at height pieceY.
                    CGPoint actualLocation = new CGPoint(Bounds.X + (Utils.IPad ? 20 : 10), pieceY);

                    // Sorting maps 7 to 12 onto 1 to 6, so both colours of a kind sit together;
                    // OrderBy is stable, so pieces of equal kind keep their list order.
                    foreach (int piece in pieces.OrderBy(v => v > 6 ? v - 6 : v))
                    {
                        // Numbers without a picture are skipped without moving the position.
                        if (piece - 1 >= pieceImages.Length)
                            continue;
                        UIImage image = pieceImages[piece - 1];

                        // Numbers 7 and up are drawn 20 high instead of 25, and each picture
                        // advances X by its width minus pieceMargin. Example on iPhone: two pawns
                        // land at x 10 and 24.
                        float pieceWidth = piece > 12 ? 8 : 15;
                        float pieceHeight = piece > 6 ? 20 : 25;
                        image.Draw(new CGRect(actualLocation.X, actualLocation.Y, pieceWidth, pieceHeight));
                        actualLocation.X += pieceWidth - pieceMargin;
                    }
                }
            }
        }

        /// <summary>
        /// Whether the strip currently groups pieces; KingCapThresholdScore compares against it and
        /// rebuilds the strip only when it changes.
        /// </summary>
        bool collapseCapturedPawns;
        public bool isGameMaster = false;
        UIImage playerImage;
        public UILabel manaBalanceLabel;
        public UIImageView manaBalanceImageView;
        public ManaBalanceAddIcon manaBalanceAddIcon;
        /// <summary>
        /// Last balance reached by UpdateManaBalance's count, and the label's first text.
        /// </summary>
        int manaBalance = 0;
        LastCapturedPieceView lastCapturedPieceView;
        CapturedPiecesView capturedPiecesView;
        string playerName;
        Action tapOnManaIcon;
        Action tapOnPlayerImageView;
        bool iPad = false;
        int lastCapturedPiece = 0;
        /// <summary>
        /// The list the Position setter refills in place; this same instance is handed to the strip
        /// view.
        /// </summary>
        List<int> capturedPieces = null;
        UINavigationController navigationController;
        /// <summary>
        /// Latest count-up task; SetManaBalanceLabel overwrites it with each new count-up.
        /// </summary>
        Task UpdateManaBalanceTask;

        /// <summary>
        /// Initialize reads playerName and collapseCapturedPawns, so both are assigned before it
        /// runs.
        /// </summary>
        public PlayerView(UIImage image, string name, CGRect rect, bool isGameMaster = false, bool collapseCapturedPawns = true, UINavigationController navigationController = null) : base(rect)
        {
            iPad = Utils.IPad;
            playerName = name;
            this.isGameMaster = isGameMaster;
            this.collapseCapturedPawns = collapseCapturedPawns;
            this.navigationController = navigationController;
            Initialize(image, rect);
        }

        /// <summary>
        /// Panel with no picture and no name; Initialize still builds every subview, because its
        /// guard passes for a null image.
        /// </summary>
        public PlayerView(CGRect rect) : this(null, null, rect)
        {
        }

        /// <summary>
        /// InitializeManaBalance must come first, since it creates the label written next; the text
        /// is set to the final value, and then the count-up rewrites it starting from 1.
        /// </summary>
        public int ManaBalance { set { InitializeManaBalance(playerImage, 0); manaBalance = value; manaBalanceLabel.Text = value.ToString("N0"); manaBalanceLabel.Hidden = false; SetManaBalanceLabel(manaBalance); } }
        /// <summary>
        /// Needs the box from Initialize; setting it redraws but does not unhide a box that was
        /// created hidden.
        /// </summary>
        public int LastCapturedPiece { set { lastCapturedPiece = value; lastCapturedPieceView.piece = value; lastCapturedPieceView.SetNeedsDisplay(); } }
        /// <summary>
        /// Replaces the list in both this view and the strip, then redraws.
        /// </summary>
        public List<int> CapturedPieces { set { capturedPieces = value; capturedPiecesView.pieces = value; capturedPiecesView.SetNeedsDisplay(); } }

        public UIImageView ImageView { private set; get; }

        private void Initialize(UIImage image, CGRect rect)
        {
            // Once a non-null picture is stored, later calls return at once.
            if (playerImage != null)
                return;

            playerImage = image;
            var imageView = new UIImageView(image) { Frame = new CGRect(15, 8, 27, 27) };
            ImageView = imageView;
            AddSubview(imageView);
            // Layout for a panel of width w: picture at x 15, name from 50 to w/2, strip from w/2
            // to w - 45, last-taken box 35 wide at w - 40. Example: w = 320 puts the strip from
            // 160 to 275 and the box at 280.
            nameLabel = new UILabel(new CGRect(50, 8, rect.Width / 2 - 50, 27)) { Font = UIFont.FromName("Lato-Regular", 15), Text = playerName };
            AddSubview(nameLabel);
            capturedPieces = new List<int>();
            capturedPiecesView = new CapturedPiecesView(capturedPieces, new CGRect(rect.Width / 2, 5, rect.Width / 2 - 45, rect.Height - 10), collapseCapturedPawns);
            AddSubview(capturedPiecesView);
            lastCapturedPieceView = new LastCapturedPieceView(0, new CGRect(rect.Width - 40, 5, 35, rect.Height - 10)) { Hidden = true };
            AddSubview(lastCapturedPieceView);
        }

        private void InitializeManaBalance(UIImage image, int y)
        {
            // The mana views are built only once; later balance updates reuse them.
            if (manaBalanceLabel != null)
                return;

            manaBalanceImageView = new UIImageView(image) { Frame = new CGRect(10, y + 6, 30, 30) };
            manaBalanceLabel = new UILabel(new CGRect(35, y + 8, Bounds.Width - 33, 27)) { Font = UIFont.FromName("Lato-Regular", 15), TextColor = UIColor.Black, Text = manaBalance.ToString("N0") };
            if (tapOnManaIcon != null || tapOnPlayerImageView != null)
            {
                // The add icon exists whenever either tap action is set, even for a game master,
                // so Show and HideBrainPowerBalance can toggle it.
                manaBalanceAddIcon = new ManaBalanceAddIcon(new CGRect(Bounds.Right - 20, y + 10, 20, 20));
            }

            if (isGameMaster)
            {
                // A game master gets no tap handlers, and the add icon is never added as a
                // subview.
                return;
            }

            if (tapOnPlayerImageView != null)
            {
                ImageView.UserInteractionEnabled = true;
                // Tapping the player picture runs tapOnPlayerImageView; the image view needs
                // interaction enabled for the recognizer to fire.
                UITapGestureRecognizer playerImageViewTap = new UITapGestureRecognizer(tapOnPlayerImageView);
                ImageView.AddGestureRecognizer(playerImageViewTap);
            }
            if (tapOnManaIcon != null)
            {
                manaBalanceAddIcon.UserInteractionEnabled = true;
                UITapGestureRecognizer manaBalanceAddIconTap = new UITapGestureRecognizer(tapOnManaIcon);
                manaBalanceAddIcon.AddGestureRecognizer(manaBalanceAddIconTap);

                AddSubview(manaBalanceAddIcon);
            }
        }

        /// <summary>
        /// Starts the count-up without awaiting it; the returned task is kept in
        /// UpdateManaBalanceTask.
        /// </summary>
        public void SetManaBalanceLabel(int balance)
        {
            UpdateManaBalanceTask = UpdateManaBalance(balance);
        }

        public async Task UpdateManaBalance(int balance)
        {
            // Without the label, that is before ManaBalance was ever set, nothing is animated.
            if (manaBalanceLabel == null)
            {
                return;
            }

            // A balance of 0 or below skips the loop, so manaBalance ends as 0 and the label keeps
            // what the setter wrote.
            var tempBalance = 0;

            // animate the new value, one unit at a time
            for (var i = 1; i <= balance; i++)
            {
                // Each step is followed by a delay of 200 / balance ms in integer division:
                // balance 4 waits 50 ms per step, and any balance above 200 waits 0 ms.
                tempBalance = i;
                // The posted lambda reads tempBalance when it runs on the main thread, so it may
                // show a later step than the one that queued it.
                InvokeOnMainThread(() =>
                {
                    manaBalanceLabel.Text = tempBalance.ToString("N0");
                });

                // wait just a bit to create the animation effect
                await Task.Delay(200 / balance);
            }

            // The stored balance changes only after the count finishes.
            manaBalance = tempBalance;

            SetNeedsDisplay();
        }

        /// <summary>
        /// Needs the mana views from the ManaBalance setter; before that, the label and image are
        /// null.
        /// </summary>
        public void ShowBrainPowerBalance()
        {
            manaBalanceLabel.Hidden = false;
            manaBalanceImageView.Hidden = false;
            if (tapOnManaIcon != null || tapOnPlayerImageView != null)
            {
                manaBalanceAddIcon.Hidden = false;
            }
        }

        public void HideBrainPowerBalance()
        {
            manaBalanceLabel.Hidden = true;
            manaBalanceImageView.Hidden = true;

            if (tapOnManaIcon != null || tapOnPlayerImageView != null)
            {
                manaBalanceAddIcon.Hidden = true;
            }
        }

        UILabel nameLabel;
        ChessPosition position;
        // Image numbers of the captured-piece pictures: 1 pawn, 2 rook, 3 knight, 4 bishop, 5 queen, 6 king; 7 to 12 the black ones.
        static readonly int[] imageNumbers = { 0, 1, 3, 4, 2, 5, 6 };

        /// <summary>The side this panel is for.</summary>
        public int Color { get; set; }

        /// <summary>
        /// Colour bits the Position setter keeps from the captured list, so it must be set before
        /// Position.
        /// </summary>
        public int OpponentColor { get; set; }

        public int ComputerColor { get; set; }

        public BoardVC Board { get; set; }

        public bool IsBottomPlayer { get; set; }

        public string NameText
        {
            set
            {
                playerName = value;
                nameLabel.Text = value;
            }
        }

        public bool LastMoveWasCapture
        {
            // A capture tints the whole panel light grey (white 0.9); otherwise the panel is
            // white.
            set { BackgroundColor = value ? UIColor.FromWhiteAlpha(0.9f, 1) : UIColor.White; }
        }

        /// <summary>Where on the board the piece that moved last stands.</summary>
        public CGRect LastMovePieceFrame { get; set; }

        /// <summary>The game's position; the panel shows the pieces of the opponent's colour taken so far.</summary>
        public ChessPosition Position
        {
            set
            {
                // The position is kept so that CollectScore can look up a capture by index.
                position = value;
                // The list is refilled in place, so the strip view, which holds the same instance,
                // sees the new contents.
                capturedPieces.Clear();
                // Keeps only captured pieces whose colour bits equal OpponentColor and maps each
                // to its image number.
                capturedPieces.AddRange(value.CapturedPieces.Where(p => (p & Pieces.ColorMask) == OpponentColor).Select(ImageNumber));
                // Assigning the same list through the setter only triggers the redraw.
                CapturedPieces = capturedPieces;
            }
        }

        /// <summary>
        /// The type bits shifted right by one index imageNumbers, and black pieces add 6. Example:
        /// a black piece whose shifted type is 2 gets imageNumbers[2] + 6 = 3 + 6 = 9.
        /// </summary>
        static int ImageNumber(int piece) => imageNumbers[(piece & Pieces.TypeMask) >> 1] + ((piece & Pieces.ColorMask) == Pieces.Black ? 6 : 0);

        /// <summary>
        /// Indexed by image number 0 to 12; kings (6 and 12) and index 0 count nothing. Example:
        /// images 1, 3 and 8 total 1 + 3 + 5 = 9.
        /// </summary>
        static readonly int[] pieceValues = { 0, 1, 5, 3, 3, 9, 0, 1, 5, 3, 3, 9, 0 };

        /// <summary>Material of the pieces this panel shows: pawn 1, knight and bishop 3, rook 5, queen 9.</summary>
        public int CalculateScoreTotal() => capturedPieces.Sum(p => pieceValues[p]);

        /// <summary>
        /// Shows the taken pieces as one picture per kind with a count once their material reaches
        /// the threshold (10, or promoteCapture when a promoted piece was taken).
        /// </summary>
        public void KingCapThresholdScore(int index, int total, int promoteCapture = 0)
        {
            // The threshold is promoteCapture when positive, else 10. Example: total 9 with
            // promoteCapture 0 keeps the one-by-one strip, total 12 groups it, and with
            // promoteCapture 15 a total of 12 ungroups it again.
            bool collapse = total >= (promoteCapture > 0 ? promoteCapture : 10);
            // The strip is rebuilt only when the mode flips, since CapturedPiecesView takes the
            // mode only in its constructor.
            if (collapse == collapseCapturedPawns)
                return;
            collapseCapturedPawns = collapse;
            var frame = capturedPiecesView.Frame;
            capturedPiecesView.RemoveFromSuperview();
            // The new strip reuses the old frame and the same list instance.
            capturedPiecesView = new CapturedPiecesView(capturedPieces, frame, collapseCapturedPawns);
            AddSubview(capturedPiecesView);
        }

        /// <summary>Shows the piece taken index-th in the game as the last one taken.</summary>
        public void CollectScore(int index)
        {
            // The index counts into the game's whole captured list, not the opponent-filtered one
            // shown in the strip; Position must already be set.
            var frame = lastCapturedPieceView.Frame;
            lastCapturedPieceView.RemoveFromSuperview();
            // The replacement box is created visible, unlike the hidden one from Initialize.
            lastCapturedPieceView = new LastCapturedPieceView(ImageNumber(position.CapturedPieces[index]), frame);
            AddSubview(lastCapturedPieceView);
            LastCapturedPiece = ImageNumber(position.CapturedPieces[index]);
        }

        /// <summary>
        /// Static, so the action is shared by every panel and created on the first call.
        /// </summary>
        static Action tapCapturedPiecesView;
        void TapCapturePiecesView()
        {
            if (tapCapturedPiecesView == null)
            {
                tapCapturedPiecesView = () =>
                {

                };
            }
            tapCapturedPiecesView();
        }

        static Action tapLastCapturedView;
        void TapLastCapturedView()
        {
            if (tapLastCapturedView == null)
            {
                tapLastCapturedView = () =>
                {

                };
            }
            tapLastCapturedView();
        }
    }
}
