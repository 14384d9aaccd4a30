/*
 * Hosts entry of a user style name and closes with a true DialogResult when its button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// ユーザースタイル名入力ウィンドウを表現する。
    /// </summary>
    public partial class UserstyleNameWindow : RadWindow
    {
        /// <summary>
        /// コンストラクタ。
        /// WindowsのOwnerにContentControlを指定した場合にアプリケーショントップレベルのスタイルを引き継ぐ。
        /// </summary>
        public UserstyleNameWindow(ContentControl ownerContent)
        {
            InitializeComponent();
            Owner = ownerContent;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The constructor sets no default result, so before this handler runs, DialogResult
            // keeps whatever value the window starts with.
            this.DialogResult = true;
            this.Close();
        }
    }
}
