namespace FilterStudio
{
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    public partial class ProgressSliderControl : UserControl
    {
        /////////////////////////////////////////////////////////////
        // マウント

        #region CreateMode
        /// <summary>
        /// ProgressSlider依存関係プロパティ
        /// </summary>
        public static DependencyProperty CurrentPositionProperty =
            DependencyProperty.Register(
                "CurrentPosition",
                typeof(long),
                typeof(ProgressSliderControl)
            );

        /// <summary>
        /// ProgressSlider依存関係プロパティ
        /// </summary>
        public long CurrentPosition
        {
            // Registered without metadata, so it defaults to 0 and setting it triggers no
            // callback. The inner RadSlider's Value is bound to this property.
            get { return (long)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }
        #endregion

        /////////////////////////////////////////////////////////////
        // コンストラクタ

        public ProgressSliderControl()
        {
            InitializeComponent();
        }
    }
}
