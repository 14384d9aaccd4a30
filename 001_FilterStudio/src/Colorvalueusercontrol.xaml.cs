/*
 * Code-behind for a WPF user control; the constructor loads the layout declared in its XAML.
 */
namespace FilterStudio
{
    using System.Windows.Controls;

    public partial class ColorValueUserControl : UserControl
    {
        #region Constructors
        
        public ColorValueUserControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
