/*
 * Displays trial-version information. DialogResult starts false and is set to true only by the OK
 * button handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// 体験版情報ウィンドウを表現する。
    /// </summary>
    public partial class TrialInfoWindow : RadWindow
    {
        /// <summary>
        /// コンストラクタ。
        /// WindowsのOwnerにContentControlを指定した場合にアプリケーショントップレベルのスタイルを引き継ぐ。
        /// </summary>
        public TrialInfoWindow(ContentControl ownerContent)
        {
            InitializeComponent();
            Owner = ownerContent;
            // A default of false lets the caller tell an OK press apart from closing the window
            // any other way.
            DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
