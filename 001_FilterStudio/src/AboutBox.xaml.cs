/*
 * Shows the product version and a box for the serial key. It takes the owner view's DataContext,
 * so its bindings work against the same view model as the main view. OK closes it with
 * DialogResult true.
 */
using System.Windows;
using Telerik.Windows.Controls;
using FilterStudio.Views;

namespace FilterStudio
{
    /// <summary>
    /// バージョン情報とシリアルキー入力のウィンドウ。メインビューのビューモデルで登録と体験版の開始を行う
    /// </summary>
    public partial class AboutBox : RadWindow
    {
        public AboutBox(MainView owner)
        {
            InitializeComponent();
            Owner = owner;
            // With a null owner, the DataContext is left unset and bindings to the main view model
            // stay empty.
            if (owner != null) DataContext = owner.DataContext;
            // The text is the resource caption followed directly by the Windows Forms product
            // version string, with no separator added.
            VersionTextBlock.Text = Properties.Resources.title_CurrentVersion + System.Windows.Forms.Application.ProductVersion;
        }

        /// <summary>
        /// 入力欄のシリアルキー
        /// </summary>
        public string SerialText
        {
            get { return SerialTextBox.Text; }
            set { SerialTextBox.Text = value; }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before Close, so the caller's ShowDialog result reports
            // acceptance.
            this.DialogResult = true;
            this.Close();
        }
    }
}
