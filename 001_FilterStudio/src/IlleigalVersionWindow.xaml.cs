/*
 * Shows a version notice whose content comes from a view model passed in by the caller. It closes
 * with a true DialogResult when its button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// 不正バージョン通知ウィンドウを表現する。
    /// </summary>
    public partial class IlleigalVersionWindow : RadWindow
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// WindowsのOwnerにContentControlを指定した場合にアプリケーショントップレベルのスタイルを引き継ぐ。
        /// </summary>
        public IlleigalVersionWindow(ContentControl ownerContent, Object InputDataContext)
        {
            InitializeComponent();
            Owner = ownerContent;
            // The as cast leaves DataContext null when the passed object is not an
            // InformationWindowViewModel.
            this.DataContext = InputDataContext as FilterStudio.ViewModels.InformationWindowViewModel;
        }
        #endregion
        

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
