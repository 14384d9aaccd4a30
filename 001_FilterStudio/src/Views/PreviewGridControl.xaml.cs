using System.Windows.Controls;

namespace FilterStudio.Views
{
    /// <summary>
    /// PreviewGridControl.xaml の相互作用ロジック。PreviewArea がメインのプレビュー
    /// </summary>
    public partial class PreviewGridControl : UserControl
    {
        public PreviewGridControl()
        {
            InitializeComponent();
        }
    }
}
