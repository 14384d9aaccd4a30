using System.Windows;
using FilterStudio.ViewModels;
using Telerik.Windows.Controls;
using System.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// Interaction logic for InformationWindow.xaml
    /// </summary>
    public partial class InformationWindow : RadWindow
    {
        public InformationWindow(ContentControl ownerContent,object InputDataContext)
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Owner = ownerContent; 

            // The 'as' cast leaves DataContext null when the argument is not an
            // InformationWindowViewModel.
            this.DataContext = InputDataContext as InformationWindowViewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult lets the caller that opened the dialog see that OK was pressed.
            DialogResult = true;
            this.Close();
        }
    }
}
