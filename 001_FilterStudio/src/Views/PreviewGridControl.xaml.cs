/*
 * Code-behind for the preview grid; its one handler turns drags of the position thumb into the
 * main view model's effect position.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FilterStudio.ViewModels;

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

        /// <summary>
        /// 効果の中心のドラッグ。動いた分（キャンバスに対する割合）を 0～1 の中で選択中の効果に書く
        /// </summary>
        private void PositionThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var vm = DataContext as MainViewModel;
            // Without a MainViewModel as DataContext, the drag changes nothing.
            if (vm == null) return;
            // Each axis is clamped on its own. For example, 0.95 plus 0.1 gives 1, and 0.05 minus
            // 0.1 gives 0.
            vm.HorzPosition = Math.Max(0, Math.Min(1, vm.HorzPosition + e.HorizontalChange));
            vm.VertPosition = Math.Max(0, Math.Min(1, vm.VertPosition + e.VerticalChange));
        }
    }
}
