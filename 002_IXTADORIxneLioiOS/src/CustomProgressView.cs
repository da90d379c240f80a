/*
 * Draws a ring-shaped progress gauge: a track arc and a progress arc share one center and radius,
 * and LayoutSubviews moves a small square view (progressBar) to sit at the end of the progress
 * arc. The two colors live in fields that Draw strokes with. PreserveColors copies them from the
 * current views, and SetProgress re-applies them before changing progress.
 */
using System;
using CoreGraphics;
using UIKit;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
    public partial class CustomProgressView : UIView
    {
        public CustomProgressView(CGRect rect, float thickness) : base(rect)
        {
            this.thickness = thickness;
        }

        public CustomProgressView(float thickness)
        {
            this.thickness = thickness;
        }

        private float thickness;

        private UIColor progressTintColor;
        private UIColor trackTintColor;

        public UIColor ProgressTintColor { set { progressTintColor = value; progressBar.BackgroundColor = value; } }
        public UIColor TrackTintColor { set { trackTintColor = value; } }

        float progress;
        UIView progressBar;

        /// <summary>
        /// With animate set, the update runs inside a 0.27-second UIView animation; either way the
        /// value goes to the one-argument SetProgress.
        /// </summary>
        public void SetProgress(float progress, bool animate)
        {
            ProgressTintColor = progressTintColor;
            TrackTintColor = trackTintColor;
            if (animate)
                Animate(0.27, () => SetProgress(progress));
            else
                SetProgress(progress);
        }

        public void PreserveColors()
        {
            progressTintColor = progressBar.BackgroundColor;
            trackTintColor = BackgroundColor;
        }

        public override void Draw(CGRect rect)
        {
            using (var ctx = UIGraphics.GetCurrentContext())
            {
                ctx.SaveState();
                ctx.SetLineWidth(thickness);

                // The arcs start at 32 degrees and span 296, so progress p ends at 32 + 296·p
                // degrees; 0.5 ends at 180. The track stops slightly short of 328 degrees by the
                // rounding correction.
                var center = new CGPoint(rect.GetMidX(), rect.GetMidY());
                var initialAngle = 32 * Helpers.ToRadians;
                var angle = initialAngle + (360 - 64) * progress * Helpers.ToRadians;
                // The radius keeps the thickness plus 2 points inside half the width, so a
                // 100-point view with thickness 10 gets a radius of 38.
                var radius = rect.Width / 2 - thickness - 2;
                var roundingCorrection = 0.735f / (float)Math.PI;

                ctx.SetLineCap(CGLineCap.Round);
                ctx.SetStrokeColor(trackTintColor.CGColor);
                ctx.AddArc(center.X, center.Y, radius, initialAngle, 360f * Helpers.ToRadians - initialAngle - roundingCorrection, false);
                ctx.StrokePath();

                ctx.SetStrokeColor(progressTintColor.CGColor);
                ctx.AddArc(center.X, center.Y, radius, initialAngle, angle, false);
                ctx.StrokePath();

                ctx.RestoreState();
            }
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            if (progressBar == null)
                return;

            // Puts the square on an ellipse of half the layer's width and height, less a quarter
            // thickness, at the same angle as the end of the progress arc. It is then shifted back
            // by half the thickness, so the frame is centred on that point.
            var point = new CGPoint(
                Layer.FrameWithoutAnchors.Width / 2 + (Layer.FrameWithoutAnchors.Width / 2 - thickness/4) * (float)Math.Cos(32 * Helpers.ToRadians + (360 - 64) * progress * Helpers.ToRadians) - thickness / 2,
                Layer.FrameWithoutAnchors.Height / 2 + (Layer.FrameWithoutAnchors.Height / 2 - thickness/4) * (float)Math.Sin(32 * Helpers.ToRadians + (360 - 64) * progress * Helpers.ToRadians) - thickness / 2);

            progressBar.Transform = CGAffineTransform.MakeRotation(-45f * Helpers.ToRadians);
            progressBar.Frame = new CGRect(point.X, point.Y, thickness, thickness);
        }
    }
}
