using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Xml.XPath;
using System.Xml.Schema;

using FilterStudio.ViewModels;

using Microsoft.Practices.Prism.Commands;

using Telerik.Windows.Controls;
using Quarovan;
using Quarovan.WPFLibCore;

namespace FilterStudio.Views
{
    /// <summary>
    /// ExportWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ExportWindow : RadWindow
    {
        public ExportWindow()
        {
            InitializeComponent();
            // Starts as false, so a close that never reaches the confirmed save path reports a
            // cancelled export to the caller.
            DialogResult = false;
        }

        /// <summary>
        /// Copies the two combo selections into the view model, then asks for a save path whose
        /// extension follows the chosen format; only a confirmed path sets DialogResult to true.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            MovieExportViewModel viewModel = (DataContext as MovieExportViewModel);
            if (viewModel != null)
            {

                //Set export settings
                OutputResolutionInfo resolutionItem = null;
                OutputVideoRateInfo qualityItem = null;


                resolutionItem = ResolutionCombobox.SelectedItem as OutputResolutionInfo;
                qualityItem = QualityCombobox.SelectedItem as OutputVideoRateInfo;

                // Both selections are required; otherwise an alert is shown and the early return
                // skips Close, so the window stays open for correction.
                if (resolutionItem != null && qualityItem != null)
                {
                    viewModel.VideoRate = qualityItem.rateType;
                    viewModel.Resolution = resolutionItem.resolutionType;
                }
                else
                {
                    RadWindow.Alert(
                     new DialogParameters()
                     {
                         Owner = this,
                         Header = string.Format(FilterStudio.Properties.Resources.Caption),
                         Content = string.Format(FilterStudio.Properties.Resources.Alert_ExportSettiong),
                         Theme = new Expression_DarkTheme()
                     }); return;
                }


                Microsoft.Win32.SaveFileDialog saveFileDiag = new Microsoft.Win32.SaveFileDialog();
                // MOV and M4V both save as .mp4; for any other format, DefaultExt and Filter stay
                // unset and the dialog shows no filter.
                if (viewModel.Format == MovieFormat.WMV)
                {
                    saveFileDiag.DefaultExt = ".wmv";
                    saveFileDiag.Filter = "WMV|*.wmv";
                }
                else if (viewModel.Format == MovieFormat.MOV || viewModel.Format == MovieFormat.M4V)
                {
                    saveFileDiag.DefaultExt = ".mp4";
                    saveFileDiag.Filter = "MP4|*.mp4";
                }
                else if (viewModel.Format == MovieFormat.AVI)
                {
                    saveFileDiag.DefaultExt = ".avi";
                    saveFileDiag.Filter = "AVI|*.avi";
                }
                // Pre-fills the dialog with the view model's current name, which is replaced only
                // when the user confirms.
                saveFileDiag.FileName = viewModel.FileName;

                // If the user cancels, DialogResult stays false and the window still closes below.
                if (saveFileDiag.ShowDialog().Value)
                {
                    viewModel.FileName = saveFileDiag.FileName;
                    this.DialogResult = true;
                }

            }
            // Reached after a confirmed save, after a cancelled dialog, and when DataContext is
            // not a MovieExportViewModel, but not after the missing-selection alert.
            Close();
        }



        /// <summary>
        /// Each format button writes its format straight into the view model; clicks are ignored
        /// while DataContext is not a MovieExportViewModel.
        /// </summary>
        private void WmvButton_Click(object sender, RoutedEventArgs e)
        {
            MovieExportViewModel viewModel = (DataContext as MovieExportViewModel);
            if (viewModel != null)
            {
                viewModel.Format = MovieFormat.WMV;
            }
        }
        private void Mp4Button_Click(object sender, RoutedEventArgs e)
        {
            MovieExportViewModel viewModel = (DataContext as MovieExportViewModel);
            if (viewModel != null)
            {
                // The MP4 button stores MOV, which the save dialog above turns into the .mp4
                // extension.
                viewModel.Format = MovieFormat.MOV;
            }
        }
        private void AviButton_Click(object sender, RoutedEventArgs e)
        {
            MovieExportViewModel viewModel = (DataContext as MovieExportViewModel);
            if (viewModel != null)
            {
                viewModel.Format = MovieFormat.AVI;
            }
        }


        /// <summary>
        /// Checks the button matching the view model's current format when loaded, with MOV and M4V
        /// both shown as MP4; any other format leaves all three unchecked.
        /// </summary>
        private void WmvButton_Loaded(object sender, RoutedEventArgs e)
        {
            MovieExportViewModel viewModel = (DataContext as MovieExportViewModel);
            if (viewModel != null)
            {
                if (viewModel.Format == MovieFormat.WMV)
                {
                    WmvButton.IsChecked = true;
                }
                else if (viewModel.Format == MovieFormat.MOV || viewModel.Format == MovieFormat.M4V)
                {
                    Mp4Button.IsChecked = true;
                }
                else if (viewModel.Format == MovieFormat.AVI)
                {
                    AviButton.IsChecked = true;
                }
            }
        }
    }
}
