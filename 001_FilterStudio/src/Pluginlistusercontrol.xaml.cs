/*
 * Code-behind for a plugin list control; beyond loading its XAML layout, it only suppresses
 * double-clicks on the add-plugin button.
 */
namespace FilterStudio
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class PluginListUserControl : UserControl
    {
        #region Constructors
        public PluginListUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Only the double-click preview is marked handled; ordinary single clicks on the button
        /// are left to their normal handling.
        /// </summary>
        private void AddPluginButton_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // don't allow a plugin duplicate double-click add;
            e.Handled = true;
        }
        #endregion
    }
}
