/*
 * Hosts the built-in preset list and the user style list, with two helpers for the host: one
 * scrolls a style into view in whichever list holds it, the other clears both selections.
 */
using System.Windows.Controls;

namespace FilterStudio.Views
{
    /// <summary>
    /// EffectPresetControl.xaml の相互作用ロジック
    /// </summary>
    public partial class EffectPresetControl : UserControl
    {
        public EffectPresetControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選択したスタイルが見えるようにリストをスクロールする
        /// </summary>
        public void ScrollToSelectPreset(object selectedStyle)
        {
            // Anything not in the user list is taken to belong to PresetListBox.
            ListBox list = UserPresetListBox.Items.Contains(selectedStyle) ? UserPresetListBox : PresetListBox;
            list.ScrollIntoView(selectedStyle);
        }

        /// <summary>
        /// プリセットとユーザースタイルの選択を解除する
        /// </summary>
        public void UnselectPresetListBox()
        {
            // Both lists are cleared, so no style stays selected in either.
            PresetListBox.SelectedItem = null;
            UserPresetListBox.SelectedItem = null;
        }
    }
}
