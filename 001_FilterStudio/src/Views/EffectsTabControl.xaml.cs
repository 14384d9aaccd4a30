using System.Windows.Controls;

namespace FilterStudio.Views
{
    /// <summary>
    /// EffectsTabControl.xaml の相互作用ロジック。エフェクトごとのタブ
    /// </summary>
    public partial class EffectsTabControl : UserControl
    {
        public EffectsTabControl()
        {
            InitializeComponent();
        }
    }
}
