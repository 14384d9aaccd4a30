/*
 * Shows a modal colour picker bound to the request content and owned by the element the trigger is
 * attached to, or else by the application's main window. It passes the accepted or cancelled
 * result back to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;


namespace FilterStudio.Behaviors
{
    public class ColorPickerWindowAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            var owner = this.AssociatedObject as ContentControl;
            // The as-cast yields null when the trigger sits on an element that is not a
            // ContentControl, hence the fallback.
            if (owner == null) owner = Application.Current.MainWindow;

            var window = new ColorPickerWindow(owner);
            window.DataContext = context.Content;

            window.ShowDialog();

            if(window.DialogResult == true){
                context.Confirmed = true;
            }
            else{
                context.Confirmed = false;
            }

            // The callback runs after Confirmed is set, so the requester reads the final answer.
            args.Callback();
        }
    }
}
