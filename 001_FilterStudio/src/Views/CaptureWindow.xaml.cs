/*
 * The Save button asks for a file path with a dialog matched to MainViewModel.OutputImageFormat,
 * stores it in OutputFileName and closes the window with DialogResult true. A cancelled dialog, or
 * a DataContext that is not a MainViewModel, closes it with false.
 */
using System.Windows;
using FilterStudio.ViewModels;
using Telerik.Windows.Controls;

namespace FilterStudio.Views
{
    /// <summary>
    /// 画像保存の大きさと形式を選び、保存先を決めるウィンドウ。DataContext は MainViewModel
    /// </summary>
    public partial class CaptureWindow : RadWindow
    {
        public CaptureWindow()
        {
            InitializeComponent();
            // Starts false, so every close other than a confirmed save reports false.
            DialogResult = false;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            MainViewModel vm = DataContext as MainViewModel;
            if (vm != null)
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                // Any format other than PNG gets the JPEG filter and extension.
                if (vm.OutputImageFormat == ImageFormat.ImagePNG)
                {
                    dlg.DefaultExt = ".png";
                    dlg.Filter = "PNG|*.png";
                }
                else
                {
                    dlg.DefaultExt = ".jpg";
                    dlg.Filter = "JPEG|*.jpg";
                }
                // ShowDialog returns a nullable bool; only true counts as a chosen file.
                if (dlg.ShowDialog() == true)
                {
                    vm.OutputFileName = dlg.FileName;
                    this.DialogResult = true;
                }
            }
            // The window closes in every case, including after a cancel.
            Close();
        }
    }
}
