/*
 * Wraps a media progress slider and exposes its state to a host. Four long-valued dependency
 * properties hold a range start and end, the current position and the duration, so a parent can
 * bind to them. The two handlers turn slider notifications into bubbling routed events raised by
 * this control, so ancestors can react without reaching into the slider itself.
 */
namespace FilterStudio
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Telerik.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class MediaElementProgressUserControl : UserControl
    {

        #region Constructors
        public MediaElementProgressUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region DependencyProperties
        /// <summary>
        /// Registered without metadata, so the default is 0 and no change callback runs in this
        /// class; the units are whatever the binding source supplies.
        /// </summary>
        public static DependencyProperty RangeBeginPositionProperty = DependencyProperty.Register("RangeBeginPosition", 
            typeof(long), typeof(MediaElementProgressUserControl));
        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; WPF bindings bypass it, so logic
        /// added here would not run on binding updates.
        /// </summary>
        public long RangeBeginPosition
        {
            get { return (long) GetValue(RangeBeginPositionProperty); }
            set { SetValue(RangeBeginPositionProperty, value); }
        }

        public static DependencyProperty RangeEndPositionProperty = DependencyProperty.Register("RangeEndPosition",
            typeof(long), typeof(MediaElementProgressUserControl));
        public long RangeEndPosition
        {
            get { return (long) GetValue(RangeEndPositionProperty); }
            set { SetValue(RangeEndPositionProperty, value); }
        }

        public static DependencyProperty CurrentPositionProperty = DependencyProperty.Register("CurrentPosition",
            typeof(long), typeof(MediaElementProgressUserControl));
        public long CurrentPosition
        {
            get { return (long) GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }

        public static DependencyProperty DurationProperty = DependencyProperty.Register("Duration",
            typeof(long), typeof(MediaElementProgressUserControl));
        public long Duration
        {
            get { return (long) GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        #endregion

        #region RoutedEvents
        /// <summary>
        /// Bubbling lets the event travel up the element tree from this control, so a containing
        /// element can subscribe to it by name.
        /// </summary>
        public static readonly RoutedEvent ProgressChangedEvent = EventManager.RegisterRoutedEvent(
            "ProgressChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MediaElementProgressUserControl));
        public event RoutedEventHandler ProgressChanged
        {
            add { AddHandler(ProgressChangedEvent, value); }
            remove { RemoveHandler(ProgressChangedEvent, value); }
        }

        /// <summary>
        /// The event carries no position data, so handlers must read CurrentPosition or the other
        /// properties themselves; its source becomes this control, not the slider.
        /// </summary>
        private void ProgressSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            var args = new RoutedEventArgs(MediaElementProgressUserControl.ProgressChangedEvent);
            this.RaiseEvent(args);
        }

        public static readonly RoutedEvent ThumbDragStartEvent = EventManager.RegisterRoutedEvent(
            "ThumbDragStart",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(MediaElementProgressUserControl));
        public event RoutedEventHandler ThumbDragStart
        {
            add { AddHandler(ThumbDragStartEvent, value); }
            remove { RemoveHandler(ThumbDragStartEvent, value); }
        }
        #endregion

        /// <summary>
        /// Raised when the user begins dragging the slider thumb, letting a host tell user drags
        /// apart from ordinary value changes.
        /// </summary>
        private void ProgressSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            var args = new RoutedEventArgs(MediaElementProgressUserControl.ThumbDragStartEvent);
            this.RaiseEvent(args);

        }
    }
}
