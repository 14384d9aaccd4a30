/*
 * Opens the export window as a modal dialog whose bindings read the interaction request's content,
 * centred on the main view. It sends back through the confirmation whether the user accepted it.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;
using Quarovan.WPFLib.Converters;

namespace FilterStudio.Behaviors
{
    public class MovieExportDialogAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            var window = new FilterStudio.Views.ExportWindow();
            window.DataContext = context.Content;
            // The as-cast gives null when the trigger is not on the main view, which leaves the
            // window without an owner.
            window.Owner = this.AssociatedObject as FilterStudio.Views.MainView;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            window.ShowDialog();

            context.Confirmed = window.DialogResult ?? false;

            args.Callback();
        }
    }
}
