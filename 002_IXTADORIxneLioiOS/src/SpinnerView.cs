/*
 * Round image view with a progress ring: a picture layer is clipped by a mask layer whose corner
 * radius makes it a circle and whose two ring strokes decide where the picture shows through. The
 * well ring uses 25% alpha of the colour, and the spin ring uses full alpha up to the progress
 * fraction. Start and Stop only toggle Hidden. Sizes, the circle path and the picture contents are
 * applied in LayoutSubviews, so changes show after the next layout pass.
 */
using CoreAnimation;
using CoreGraphics;
using UIKit;


namespace IXTADOR.IxneLio.iOS
{
    public class SpinnerView : UIView
    {
        private CALayer _imageLayer;
        private CALayer _maskLayer;
        private CAShapeLayer _wellLayer;
        private CAShapeLayer _spinLayer;

        private UIImage _image;
        private UIColor _color;
        /// <summary>
        /// Progress, kept between 0 and 1 by setProgress.
        /// </summary>
        private float _progress;
        private float _wellThickness;

        public SpinnerView()
        {
            commonInit();
        }

        public SpinnerView(System.IntPtr handle) : base(handle)
        {
            commonInit();
        }

        public SpinnerView(UIImage image)
        {
            commonInit();
            setImage(image);
        }

        public void Start()
        {
            Hidden = false;
        }

        public void Stop()
        {
            Hidden = true;
        }

        void commonInit()
        {
            _maskLayer = new CALayer();
            _imageLayer = new CALayer();
            _wellLayer = new CAShapeLayer();
            _spinLayer = new CAShapeLayer();

            _maskLayer.MasksToBounds = true;
            // As a mask, only the alpha of this layer and its sublayers matters; MasksToBounds
            // with the corner radius set in LayoutSubviews clips them to a circle.
            _imageLayer.Mask = _maskLayer;

            _spinLayer.FillColor = UIColor.Clear.CGColor;
            _maskLayer.AddSublayer(_spinLayer);

            _wellLayer.FillColor = UIColor.Clear.CGColor;
            _maskLayer.AddSublayer(_wellLayer);

            // Defaults: colour 32, 210, 61, a ring 0.10 points wide, and no progress.
            setColor(UIColor.FromRGB(32, 210, 61));

            setWellThickness(0.10f);
            setProgress(0.0f);

            Layer.AddSublayer(_imageLayer);
        }

        public void setImage(UIImage image)
        {
            // The picture is scaled to 43 by 43 points and only placed on the layer in
            // LayoutSubviews, so it appears after the next layout pass.
            _image = image.Scale(new CGSize(43, 43));

            _imageLayer.RemoveFromSuperLayer();
            // The new image layer takes the Mask set in commonInit, so it stays clipped round.
            _imageLayer = new CALayer();
            _imageLayer.Mask = _maskLayer;
            Layer.AddSublayer(_imageLayer);
        }

        public void setWellThickness(float wellThickness)
        {
            _wellThickness = wellThickness;

            // Both rings share one width, which also shrinks the circle's radius in
            // LayoutSubviews.
            _wellLayer.LineWidth = wellThickness;
            _spinLayer.LineWidth = wellThickness;
        }

        public void setColor(UIColor color)
        {
            _color = color;

            _wellLayer.StrokeColor = color.ColorWithAlpha(0.25f).CGColor;
            _spinLayer.StrokeColor = color.ColorWithAlpha(1.00f).CGColor;
        }

        public void setProgress(float progress)
        {
            // Progress is clamped to 0..1 and sets how much of the spin ring is stroked: 0.25
            // draws a quarter of the circle.
            _progress = progress.ConstrainedTo(0.00f, 1.00f);

            _spinLayer.StrokeEnd = _progress;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            _maskLayer.Frame = Bounds;
            _spinLayer.Frame = Bounds;
            _wellLayer.Frame = Bounds;

            // Half the width as corner radius turns square bounds into a circle.
            _maskLayer.CornerRadius = Bounds.Width / 2;

            _imageLayer.Frame = _maskLayer.Frame.Rect(_imageLayer.Frame.Size).CenterWithin(_maskLayer.Frame).Integral();
            _imageLayer.Contents = _image?.CGImage;
            _imageLayer.ContentsGravity = CALayer.GravityResizeAspectFill;

            var path = new UIBezierPath();

            // Full circle around the centre, starting at angle 0 on the right, with radius half
            // the width minus the ring width. Example: a 50-point view with width 0.10 gets radius
            // 24.9.
            path.AddArc(Layer.Bounds.Center(), Bounds.Width / 2 - _wellThickness, 0, (float)System.Math.PI * 2, true);

            _wellLayer.Path = path.CGPath;
            _spinLayer.Path = path.CGPath;
        }
    }
}
