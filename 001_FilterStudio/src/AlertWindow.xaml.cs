/*
 * Shows a modal alert whose message and exception text are dependency properties bound from the
 * window's own XAML, and closes it with a true dialog result when the button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// AlertWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class AlertWindow : RadWindow
    {
        /// <summary>
        /// Dependency properties let the XAML bindings pick up the message and exception text set
        /// in the constructor.
        /// </summary>
        public static DependencyProperty AlertMessageProperty = DependencyProperty.Register("AlertMessage", typeof(string), typeof(AlertWindow));
        public static DependencyProperty ExceptionStringProperty = DependencyProperty.Register("ExceptionString", typeof(string), typeof(AlertWindow));

        public AlertWindow(ContentControl ownerContent, string message, string exception)
        {
            InitializeComponent();

            AlertMessage = message;
            ExceptionString = exception;
            Owner = ownerContent;
            // The window is its own data context, so the XAML binds straight to AlertMessage and
            // ExceptionString.
            this.DataContext = this;
        }

        public string AlertMessage
        {
            set
            {
                SetValue(AlertMessageProperty, value);
            }
            get
            {
                return (string)GetValue(AlertMessageProperty);
            }
        }

        public string ExceptionString
        {
            set
            {
                SetValue(ExceptionStringProperty, value);
            }
            get
            {
                return (string)GetValue(ExceptionStringProperty);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before closing so the caller of ShowDialog receives true.
            DialogResult = true;
            this.Close();
        }
    }
}
