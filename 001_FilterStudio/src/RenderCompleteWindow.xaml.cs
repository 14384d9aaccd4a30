/*
 * Tells the user that rendering finished. The dialog result stays false unless the OK button
 * closes the window with true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// レンダリング完了ウィンドウを表現する。
    /// </summary>
    public partial class RenderCompleteWindow : RadWindow
    {
        /// <summary>
        /// コンストラクタ。
        /// WindowsのOwnerにContentControlを指定した場合にアプリケーショントップレベルのスタイルを引き継ぐ。
        /// </summary>
        public RenderCompleteWindow(ContentControl ownerContent)
        {
            InitializeComponent();
            Owner = ownerContent;
            // Starts as false, so closing the window without OkButton_Click reports false to the
            // caller.
            DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
