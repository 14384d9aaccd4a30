// Stand-in for Telerik RadControls: the controls the views use, each on the WPF control that does the work.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Telerik.Windows.Controls
{
    public class Theme
    {
    }

    public class Expression_DarkTheme : Theme
    {
    }

    public class DialogParameters
    {
        public object Content { get; set; }

        public object Header { get; set; }

        public ContentControl Owner { get; set; }

        public Theme Theme { get; set; }
    }

    /// <summary>
    /// A dialog window whose owner may be any ContentControl and whose DialogResult may be set at
    /// any time; setting it does not close the window.
    /// </summary>
    public class RadWindow : Window
    {
        public new bool? DialogResult { get; set; }

        public new ContentControl Owner
        {
            get { return base.Owner; }
            set
            {
                Window owner = value as Window ?? (value == null ? null : GetWindow(value));
                // Only a window that is shown can own another.
                base.Owner = owner != null && PresentationSource.FromVisual(owner) != null ? owner : null;
            }
        }

        /// <summary>
        /// Shows Content with an OK button in a modal window titled Header.
        /// </summary>
        public static void Alert(DialogParameters dialogParameters)
        {
            var window = new RadWindow
            {
                Title = dialogParameters.Header as string,
                Owner = dialogParameters.Owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
            };
            var button = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            button.Click += (s, e) => window.Close();
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new ContentPresenter { Content = dialogParameters.Content });
            panel.Children.Add(button);
            window.Content = panel;
            window.ShowDialog();
        }
    }

    public class RadBusyIndicator : ContentControl
    {
    }

    public class RadComboBox : ComboBox
    {
    }

    public class RadExpander : Expander
    {
    }

    /// <summary>
    /// Its ValueChanged also takes handlers of type (object, RoutedEventArgs).
    /// </summary>
    public class RadSlider : Slider
    {
    }

    /// <summary>
    /// A text box with up and down buttons (Themes/Generic.xaml) over the Value, Minimum, Maximum
    /// and SmallChange of a slider.
    /// </summary>
    public class RadNumericUpDown : Slider
    {
        static RadNumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(typeof(RadNumericUpDown)));
            MaximumProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(double.MaxValue));
            SmallChangeProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(1.0));
        }
    }
}
