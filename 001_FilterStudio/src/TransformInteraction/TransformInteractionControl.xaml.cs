/*
 * Lets the user drag a templated overlay to move, rotate and scale it, and exposes the result as
 * the Translate, Angle and Scale dependency properties. OnApplyTemplate hooks a mouse-down handler
 * on each part panel. Every press raises Click, and the translate, rotate and scale panels also
 * capture the mouse and set a drag mode. Mouse moves on the control then update the matching
 * property from the pointer position, measured relative to the control's center shifted by
 * Translate. Releasing the left button clears the mode and the capture, so no drag can start until
 * OnApplyTemplate has hooked the panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FilterStudio.TransformInteraction
{
    /// <summary>
    /// The template must supply PART_ClickControls, PART_TranslateControls, PART_RotateControls, PART_ScaleControls and PART_ControlContainer as Panels, or
    /// OnApplyTemplate throws.
    /// </summary>
    [TemplatePart(Name = "PART_RotateControls", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_ScaleControls", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_ControlContainer", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_ClickControls", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_TranslateControls", Type = typeof(Panel))]
    public class TransformInteractionControl : UserControl
    {
        private Panel _controlContainer = null;
        /// <summary>
        /// Which drag is in progress; while it is None, mouse moves change nothing.
        /// </summary>
        private InteractionMode _iteractionMode = InteractionMode.None;
        /// <summary>
        /// Last pointer position in this control's coordinates; each move measures its change from
        /// it and then overwrites it.
        /// </summary>
        private Point _previousPosition = new Point();

        public TransformInteractionControl()
        {
            // Moves and button-up are handled on the control itself rather than on the part
            // panels, so a drag begun on a panel carries on once the control has captured the
            // mouse.
            MouseEnter += new MouseEventHandler(OnControlMouseEnter);
            MouseLeave += new MouseEventHandler(OnControlMouseLeave);
            MouseMove += new MouseEventHandler(OnControlMouseMove);
            MouseLeftButtonUp += new MouseButtonEventHandler(OnControlMouseLeftButtonUp);
        }

        static TransformInteractionControl()
        {
            // Points the control at the default style keyed by its own type, which supplies the
            // template holding the PART_ panels.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(TransformInteractionControl),
                new FrameworkPropertyMetadata(typeof(TransformInteractionControl)));
        }

        /// <summary>
        /// Raised on every left press in any of the four part panels, before any drag starts.
        /// </summary>
        public event EventHandler<EventArgs> Click;

        private void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// A Scale of 1.0 means the pointer is one half-diagonal from the center; see GetScale.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(TransformInteractionControl), new PropertyMetadata(1.0));

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// Accumulates the radian deltas returned by GetDeltaAngle.
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(TransformInteractionControl),
                new PropertyMetadata(0.0));

        public Point Translate
        {
            get { return (Point)GetValue(TranslateProperty); }
            set { SetValue(TranslateProperty, value); }
        }

        public static readonly DependencyProperty TranslateProperty =
            DependencyProperty.Register("Translate", typeof(Point), typeof(TransformInteractionControl),
                new PropertyMetadata(new Point(0, 0)));

        /// <summary>
        /// The result is absolute, not incremental: the pointer's distance from the shifted center
        /// divided by the half-diagonal. For a 200 by 100 control with Translate (0,0), the
        /// half-diagonal is about 111.8. A pointer at (300,150) lies (200,100) from the center
        /// (100,50), a distance of about 223.6, which gives 2. A zero-size control keeps the
        /// current Scale instead of dividing by zero.
        /// </summary>
        private double GetScale(Point currentPosition)
        {
            double origWidth = ActualWidth / 2;
            double origHeight = ActualHeight / 2;

            double deltaWidth = currentPosition.X - (Translate.X + origWidth);
            double deltaHeight = currentPosition.Y - (Translate.Y + origHeight);

            double dist = Math.Sqrt(Math.Pow(deltaWidth, 2) + Math.Pow(deltaHeight, 2));
            double orig = Math.Sqrt(Math.Pow(origWidth, 2) + Math.Pow(origHeight, 2));

            if (orig != 0)
                return dist / orig;             
            else
                return Scale;
        }

        /// <summary>
        /// Returns the change in the pointer's direction around the shifted center since the last
        /// move, in radians. With the center at (100,50), a previous point (200,50) gives an angle
        /// of 0 and a current point (100,150) gives π/2, so the delta is π/2. Because WPF's Y axis
        /// points down, positive values turn clockwise on screen.
        /// </summary>
        private double GetDeltaAngle(Point currentPosition)
        {
            double origWidth = ActualWidth / 2;
            double origHeight = ActualHeight / 2;

            Point prev = new Point(_previousPosition.X - (Translate.X + origWidth), _previousPosition.Y - (Translate.Y + origHeight));
            // currentPosition is a copy of the struct, so shifting it here leaves the caller's
            // value unchanged, and the caller stores that value as the previous position.
            currentPosition.X = currentPosition.X - ( Translate.X + origWidth);
            currentPosition.Y = currentPosition.Y - ( Translate.Y + origHeight);
            double angleOrig = Math.Atan2(prev.Y, prev.X);
            double angleCurr = Math.Atan2(currentPosition.Y, currentPosition.X);

            return angleCurr - angleOrig;
        }

        private void Rotate(double deltaAngle)
        {
            Angle += deltaAngle;
        }

        private void TranslateXY(double deltaX, double deltaY)
        {
            // Translate is in control pixels, as GetScale and GetDeltaAngle read it.
            Translate = new Point(Translate.X + deltaX, Translate.Y + deltaY);
        }

        private void ScaleXY(double newScale)
        {
            Scale = newScale;
        }

        /// <summary>
        /// A press on the click panel only raises Click; the translate, rotate and scale panels
        /// raise it once and start their drag.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Presses on this panel only raise Click and start no drag.
            Panel translateControlContainer = GetTemplateChild("PART_ClickControls") as Panel;
            if (translateControlContainer == null)
            {
                throw new InvalidOperationException("Could not find templated PART: PART_ClickControls");
            }
            translateControlContainer.MouseLeftButtonDown += new MouseButtonEventHandler(OnClickControlsMouseLeftButtonDown);

            Panel htranslateControlContainer = GetTemplateChild("PART_TranslateControls") as Panel;
            if (htranslateControlContainer == null)
            {
                throw new InvalidOperationException("Could not find templated PART: PART_TranslateControls");
            }
            htranslateControlContainer.MouseLeftButtonDown += new MouseButtonEventHandler(OnTranslateControlsMouseLeftButtonDown);
            ((Panel)GetTemplateChild("PART_RotateControls")).MouseLeftButtonDown += new MouseButtonEventHandler(OnRotateControlsMouseLeftButtonDown);
            ((Panel)GetTemplateChild("PART_ScaleControls")).MouseLeftButtonDown += new MouseButtonEventHandler(OnScaleControlsMouseLeftButtonDown);

            _controlContainer = GetTemplateChild("PART_ControlContainer") as Panel;
            if (_controlContainer == null)
            {
                throw new InvalidOperationException("Could not find templated PART: PART_ControlContainer");
            }

            base.OnApplyTemplate();
        }

        private void OnControlMouseMove(object sender, MouseEventArgs e)
        {
            if (_iteractionMode != InteractionMode.None)
            {
                Point currentPosition = e.GetPosition(this);
                if (_iteractionMode == InteractionMode.Translating)
                {
                    // Moves by the raw pointer change, so the overlay follows the pointer one to
                    // one in control pixels.
                    TranslateXY(currentPosition.X - _previousPosition.X, currentPosition.Y - _previousPosition.Y);
                }
                else if (_iteractionMode == InteractionMode.Rotating)
                {
                    double deltaAngle = GetDeltaAngle(currentPosition);
                    Rotate(deltaAngle);
                }
                else if (_iteractionMode == InteractionMode.Scaling)
                {
                    double newScale = GetScale(currentPosition);
                    ScaleXY(newScale);
                }

                // Updated in every mode, which keeps the translate and rotate deltas incremental;
                // scaling does not read it.
                _previousPosition = currentPosition;
            }
        }

        private void OnTranslateControlsMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnClick();
            // Seeds the previous position, so the first move's delta is measured from the press.
            _previousPosition = e.GetPosition(this);

            // Capture sends later moves and the release to this control even when the pointer
            // leaves its bounds.
            CaptureMouse();
            this.Cursor = Cursors.SizeAll;
            _iteractionMode = InteractionMode.Translating;
         }

        private void OnRotateControlsMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnClick();
            _previousPosition = e.GetPosition(this);

            CaptureMouse();
            _iteractionMode = InteractionMode.Rotating;
        }

        private void OnScaleControlsMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnClick();
            _previousPosition = e.GetPosition(this);

            CaptureMouse();
            _iteractionMode = InteractionMode.Scaling;
        }

        private void OnClickControlsMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnClick();
        }

        private void OnControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the mode, drops the SizeAll cursor that a translate drag sets, and releases
            // the capture taken on press.
            _iteractionMode = InteractionMode.None;
            this.Cursor = null;
            Mouse.Capture(null);
        }

        /// <summary>
        /// Enter and leave do nothing; a drag ends only on left button up.
        /// </summary>
        private void OnControlMouseLeave(object sender, MouseEventArgs e) { }

        private void OnControlMouseEnter(object sender, MouseEventArgs e) { }

    }
}
