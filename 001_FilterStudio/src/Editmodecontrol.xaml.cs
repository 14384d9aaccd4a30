/*
 * Code-behind for a WPF user control whose constructor loads its XAML layout, with no further
 * behaviour in this code.
 */
namespace FilterStudio
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Telerik.Windows.Controls;

    /// <summary> 
    /// Edit Mode Control.
    /// </summary>
    public partial class EditModeControl : UserControl
    {
        #region Constructors
        public EditModeControl()
        {
            // InitializeComponent has to run in the constructor so the named elements declared in
            // XAML exist before any code touches them.
            InitializeComponent();
        }
        #endregion
    }
}
