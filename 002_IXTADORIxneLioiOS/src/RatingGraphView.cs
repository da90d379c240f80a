/*
 * Charts a user's rating history. RatingGraphView is a scroll view sized to the host's bounds; it
 * adds itself to the host and holds a RatingGraph view of the same size. RatingGraph records the
 * lowest and highest rating up front. In Draw it lays down grid lines with value labels from the
 * static grid settings, then joins the ratings left to right with thick segments, circling each
 * point after the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{

    public class RatingGraphView : UIScrollView
    {
        private readonly List<UserRating> ratings;

        /// <summary>
        /// The chart of the ratings, filling the host view.
        /// </summary>
        public RatingGraphView(UIView host, List<UserRating> ratings) : base(host.Bounds)
        {
            this.ratings = ratings;
            AddSubview(new RatingGraph(new CGRect(0, 0, host.Bounds.Width, host.Bounds.Height), ratings));
            host.AddSubview(this);
        }

        private class RatingGraph : UIView
        {
            private readonly List<UserRating> ratings;

            private readonly float maxRating;
            private readonly float minRating;

            public RatingGraph(CGRect rect, List<UserRating> ratings) : base(rect)
            {
                this.ratings = ratings;

                BackgroundColor = Constants.COLOR_BACKGROUND_BLUE;

                // The list needs at least one rating, since Max and Min throw on an empty
                // sequence. The bounds are fixed here, so later changes to the list do not rescale
                // the chart.
                this.maxRating = ratings.Max(r => r.Rating);
                this.minRating = ratings.Min(r => r.Rating);
            }
            public override void Draw(CGRect rect)
            {
                base.Draw(rect);
                using (var ctx = UIGraphics.GetCurrentContext())
                {
                    // Horizontal space is split evenly among the ratings after a grid-width margin
                    // on each side; 320 points with no margin and 4 ratings gives an 80-point
                    // step.
                    var stepLengthX = (Frame.Width - (2 * RatingGraphView.gridWidth)) / ratings.Count;
                    // Equal ratings count as a difference of 1, so the vertical step stays finite
                    // and their line is drawn flat.
                    var ratingDifference = Math.Max(maxRating - minRating, 1);
                    // Four grid widths are taken off the height before scaling; 200 points with no
                    // margin for ratings 1200 to 1300 gives 2 points per rating point.
                    var stepLengthY = (Frame.Height - (4 * RatingGraphView.gridWidth)) / ratingDifference;

                    var font = UIFont.FromName("HelveticaNeue-Light", 20);
                    var lineHeight = font.LineHeight;

                    // Rows start at -2. The two negative rows are labelled (-2 - yDiv)·50, which
                    // gives 0 and -50, and the others are labelled yDiv·50. Each cell adds
                    // one-point vertical and horizontal rectangles to the path and draws its label
                    // one grid width from the left, just above its line.
                    for (var yDiv = -2; yDiv < RatingGraphView.gridRectAmountY - 2; yDiv++)
                    {

                        for (var xDiv = 0; xDiv < RatingGraphView.gridRectAmountX; xDiv++)
                        {
                            var startX = Frame.Width - ((xDiv + 1) * RatingGraphView.gridWidth) - 1;
                            var startY = Frame.Height - ((yDiv + 1) * RatingGraphView.gridHeigth) - 1;

                            ctx.AddRect(new CGRect(startX, startY, 1, Frame.Height));
                            ctx.AddRect(new CGRect(0, startY, Frame.Width, 1));

                            NSString text;
                            double opacity;
                            if (yDiv < 0)
                            {

                                // Opacity is a fraction of 255.
                                opacity = (RatingGraphView.gridRectAmountY + (yDiv * 50) - 200) / 255.0;
                                text = new NSString("" + ((-2 - yDiv) * 50));
                            }
                            else
                            {

                                opacity = (RatingGraphView.gridRectAmountY + (yDiv * 50) - 200) / 255.0;
                                text = new NSString("" + (yDiv * 50));
                            }


                            text.DrawString(new CGPoint(RatingGraphView.gridWidth, startY - lineHeight), new UIStringAttributes
                            {
                                Font = font,
                                ForegroundColor = UIColor.FromRGBA(255, 255, 255, (float)(opacity * 255))
                            });
                        }

                    }


                    // Points start 10 points from the left and move right by the step truncated to
                    // whole points. Heights are measured up from the bottom: with 2 points per
                    // rating and no grid, a rating 50 above the minimum sits 100 points less half
                    // a line height above the bottom.
                    var margin = 10;
                    var y = ratings[0].Rating;
                    var correctedY = (y - minRating) * stepLengthY - lineHeight / 2 + 2 * RatingGraphView.gridHeigth;
                    var start = new CGPoint(margin, Frame.Height - correctedY);
                    for (var i = 1; i < ratings.Count; i++)
                    {
                        margin += (int)stepLengthX;
                        y = ratings[i].Rating;
                        correctedY = (y - minRating) * stepLengthY - lineHeight / 2 + 2 * RatingGraphView.gridHeigth;
                        var end = new CGPoint(margin, Frame.Height - correctedY);

                        var path = new CGPath();
                        path.AddLines(new CGPoint[] { start, end });

                        ctx.SetStrokeColor(Constants.COLOR_TEXT_LIGHT_BLUE.CGColor);
                        ctx.SetLineWidth(4);
                        ctx.AddPath(path);
                        // Each segment gets an 8-point circle around its end point, so every point
                        // but the first is marked.
                        ctx.AddEllipseInRect(new CGRect(end.X - 4, end.Y - 4, 8, 8));
                        ctx.StrokePath();
                        ctx.AddPath(path);
                        ctx.StrokePath();

                        start = end;
                    }
                }
            }
        }

        private static readonly int gridRectAmountX = 0;
        private static readonly int gridRectAmountY;
        private static readonly nfloat gridWidth;
        private static readonly nfloat gridHeigth;
    }

    /// <summary>
    /// Same view under another name; the constructor passes host and history through unchanged.
    /// </summary>
    public class RatingGraph : RatingGraphView
    {
        public RatingGraph(UIView host, List<UserRating> history) : base(host, history)
        {
        }
    }
}
