/*
 * Opens the movie or sound settings dialog in answer to a Prism interaction request, hands the
 * request's content to the dialog as its data context, and reports whether the user confirmed. The
 * shared base gives any trigger action on a FrameworkElement a bindable Command property.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Input;
using FilterStudio.ViewModels;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using FilterStudio.Views;
using Quarovan.WPFLib.Common;

namespace FilterStudio.Behaviors
{
    public abstract class TriggerActionBase<T> : TriggerAction<T> where T : DependencyObject
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(TriggerActionBase<T>),  new UIPropertyMetadata());

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }

    public abstract class TriggerActionBase : TriggerActionBase<FrameworkElement>
    {
    }

    public class MovieSettingDialogAction : TriggerActionBase
    {
        protected override void Invoke(object parameter)
        {
            // The parameter must be InteractionRequestedEventArgs whose Context is a Confirmation;
            // any other argument makes these casts throw.
            InteractionRequestedEventArgs eventArgs = (InteractionRequestedEventArgs)parameter;
            Confirmation confirmation = (Confirmation)eventArgs.Context;

            MovieSettingWindow dialog = new MovieSettingWindow();
            // Owner stays null unless the associated element is a MainView.
            dialog.Owner = AssociatedObject as MainView;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.DataContext = confirmation.Content;
            dialog.ShowDialog();
            // ShowDialog blocks until the window closes; a null or false DialogResult both count
            // as not confirmed.
            confirmation.Confirmed = dialog.DialogResult == true;
            dialog.Dispose();

            // The callback runs only after Confirmed is set and the dialog is disposed, so the
            // requester sees the final result.
            eventArgs.Callback.Invoke();
        }
    }

    public class SoundSettingDialogAction : TriggerActionBase
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs eventArgs = (InteractionRequestedEventArgs)parameter;
            Confirmation confirmation = (Confirmation)eventArgs.Context;

            SoundSettingWindow dialog = new SoundSettingWindow();
            dialog.Owner = AssociatedObject as MainView;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.DataContext = confirmation.Content;
            dialog.ShowDialog();
            // Same flow as the movie dialog: only an explicit true result confirms, and the
            // callback fires last.
            confirmation.Confirmed = dialog.DialogResult == true;
            dialog.Dispose();

            eventArgs.Callback.Invoke();
        }
    }
}
