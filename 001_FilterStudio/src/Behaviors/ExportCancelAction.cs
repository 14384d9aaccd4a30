/*
 * Puts the export-cancel question from resources to the user in a modal confirmation window owned
 * by the main view. It reports through the Prism confirmation whether they agreed before the
 * requester's callback runs.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class ExportCancelAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            ContentControl owner = this.AssociatedObject as FilterStudio.Views.MainView;
            if (owner == null) owner = Application.Current.MainWindow as Window;

            var window = new ConfirmWindow(owner, FilterStudio.Properties.Resources.Confirm_ExportCancel);
            window.ShowDialog();

            // Both false and null dialog results end up as not confirmed.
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
