/*
 * Opens the capture window as a modal dialog bound to the interaction request's content and
 * centred over the main view. It reports the dialog result back through the confirmation before
 * resuming the requester.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;
using Quarovan.WPFLib.Converters;

namespace FilterStudio.Behaviors
{
    public class CaptureImageDialogAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;
            var window = new FilterStudio.Views.CaptureWindow();

            window.DataContext = context.Content;
            window.Owner = this.AssociatedObject as FilterStudio.Views.MainView;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            window.ShowDialog();

            // A null DialogResult, as when the window is closed without accepting, is treated as
            // false.
            context.Confirmed = window.DialogResult ?? false;

            args.Callback();
        }
    }
}
