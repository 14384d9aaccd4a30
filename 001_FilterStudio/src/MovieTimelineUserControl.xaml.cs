/*
 * Holds four long-valued WPF dependency properties describing a movie timeline: a selected range
 * start and end, the current position, and the total duration. They are registered without
 * metadata, so each defaults to 0 and setting one runs no change callback. The values are stored
 * as given, so keeping the start before the end or the position inside the duration is up to
 * whoever sets them. Being dependency properties, they can be bound from XAML or set from code.
 * The control's look comes from the XAML loaded by InitializeComponent.
 */
namespace FilterStudio
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class MovieTimelineUserControl : UserControl
    {
        /////////////////////////////////////////////////////////////
        // マウント

        #region ProgressSliderView
        public static DependencyProperty RangeBeginPositionProperty =
            DependencyProperty.Register(
                "RangeBeginPosition",
                typeof(long),
                typeof(MovieTimelineUserControl)
            );

        /// <summary>
        /// 新規作成時の開始時間
        /// </summary>
        public long RangeBeginPosition
        {
            // The value is unboxed directly as long, which is safe because the property was
            // registered with type long and SetValue rejects values of any other type.
            get { return (long)GetValue(RangeBeginPositionProperty); }
            set { SetValue(RangeBeginPositionProperty, value); }
        }
        #endregion

        #region ProgressSliderView
        public static DependencyProperty RangeEndPositionProperty =
            DependencyProperty.Register(
                "RangeEndPosition",
                typeof(long),
                typeof(MovieTimelineUserControl)
            );

        /// <summary>
        /// 新規作成時の終了時間
        /// </summary>
        public long RangeEndPosition
        {
            get { return (long)GetValue(RangeEndPositionProperty); }
            set { SetValue(RangeEndPositionProperty, value); }
        }
        #endregion

        #region ProgressSliderView
        public static DependencyProperty CurrentPositionProperty =
            DependencyProperty.Register(
                "CurrentPosition",
                typeof(long),
                typeof(MovieTimelineUserControl)
            );

        /// <summary>
        /// 現在時刻
        /// </summary>
        public long CurrentPosition
        {
            get { return (long)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }
        #endregion

        #region ProgressSliderView
        public static DependencyProperty DurationProperty =
            DependencyProperty.Register(
                "Duration",
                typeof(long),
                typeof(MovieTimelineUserControl)
            );

        /// <summary>
        /// 時間の全体の長さ
        /// </summary>
        public long Duration
        {
            get { return (long)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        #endregion

        /////////////////////////////////////////////////////////////
        // コンストラクタ

        public MovieTimelineUserControl()
        {
            // InitializeComponent builds the visual tree from the paired XAML and must run before
            // any named element in it is used.
            InitializeComponent();
        }
    }
}
