/*
 * Code-behind that only loads the menu bar's XAML in its constructor.
 */
using System.Windows.Controls;

namespace FilterStudio.Views
{
    /// <summary>
    /// MenuBarControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MenuBarControl : UserControl
    {
        public MenuBarControl()
        {
            InitializeComponent();
        }
    }
}
