/*
 * Code-behind for a WPF user control; its constructor loads the XAML-declared layout.
 */
namespace FilterStudio
{
    using System.Windows.Controls;

    public partial class OutputExSettingExpander : UserControl
    {

        public OutputExSettingExpander()
        {
            InitializeComponent();
        }
    }
}
