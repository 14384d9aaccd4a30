/*
 * Shows the remove-user-style message from resources in a modal confirmation window. Its outcome
 * is written to the Prism confirmation before the callback lets the view model act on it.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class RemoveUserStyleAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            ContentControl owner = this.AssociatedObject as FilterStudio.Views.MainView;
            if (owner == null) owner = Application.Current.MainWindow as Window;

            var window = new ConfirmWindow(owner, FilterStudio.Properties.Resources.Confirm_RemoveUserStyle);
            window.ShowDialog();

            // Only an explicit true result confirms; closing the window any other way counts as
            // refusal.
            if(window.DialogResult == true){
                context.Confirmed = true;
            }
            else{
                context.Confirmed = false;
            }

            args.Callback();
        }
    }
}
