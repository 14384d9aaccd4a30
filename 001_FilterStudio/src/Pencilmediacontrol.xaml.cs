/*
 * Code-behind for a WPF user control whose constructor only loads the layout declared in its XAML
 * markup.
 */
namespace FilterStudio
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;
	using System.Windows.Ink;

    public partial class PencilMediaControl : UserControl
    {
        #region Constructors
        public PencilMediaControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
