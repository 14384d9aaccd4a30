/*
 * Shows a confirmation message held in a dependency property. It reports whether the user
 * confirmed through DialogResult, which starts false and becomes true only in the button handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// 確認ウィンドウを表現する。
    /// </summary>
    public partial class ConfirmWindow : RadWindow
    {
        #region static
        /// <summary>
        /// The message is registered as a dependency property, so XAML bindings to ConfirmMessage
        /// see values set after construction.
        /// </summary>
        public static DependencyProperty ConfirmMessageProperty
                = DependencyProperty.Register("ConfirmMessage", typeof(String), typeof(ConfirmWindow));
        #endregion

        #region プロパティ

        /// <summary>
        /// 確認メッセージ
        /// </summary>
        public String ConfirmMessage
        {
            get
            {
                return (String)GetValue(ConfirmMessageProperty);
            }
            set
            {
                SetValue(ConfirmMessageProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ。
        /// WindowsのOwnerにContentControlを指定した場合にアプリケーショントップレベルのスタイルを引き継ぐ。
        /// </summary>
        public ConfirmWindow(ContentControl ownerContent, string message)
        {
            InitializeComponent();
            ConfirmMessage = message;
            Owner = ownerContent;
            // Starting at false means closing the window without Button_Click reports no
            // confirmation to the caller.
            DialogResult = false;
            // The window becomes its own binding source, so bindings to ConfirmMessage resolve
            // against this instance.
            this.DataContext = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // True is set before Close so the caller reads a confirmation.
            this.DialogResult = true;
            this.Close();
        }
    }
}
