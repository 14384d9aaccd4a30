/*
 * Hands tab switches of EffectTabs to MainViewModel.EffectTipSelectionChangedCommand, always with
 * a null parameter.
 */
using System.Windows.Controls;
using FilterStudio.ViewModels;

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

        /// <summary>
        /// DataContext must be a MainViewModel; the direct cast throws otherwise.
        /// </summary>
        private void EffectTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 中のリストの選択変更も上がってくるので、タブの切り替えだけを渡す
            if (e.OriginalSource == EffectTabs) ((MainViewModel)DataContext).EffectTipSelectionChangedCommand.Execute(null);
        }
    }
}
