/*
 * Shows the trial information window modally with the request content as its DataContext, owned by
 * the main view or the application's main window. It writes whether the window closed with a true
 * result into the confirmation.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class TrialEulaWindowAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            ContentControl owner = this.AssociatedObject as FilterStudio.Views.MainView;
            if (owner == null) owner = Application.Current.MainWindow;

            var window = new TrialInfoWindow(owner);
            window.DataContext = context.Content;
            window.ShowDialog();

            if(window.DialogResult == true){
                context.Confirmed = true;
            }
            else{
                context.Confirmed = false;
            }

            // The requester continues only once the callback runs, after the window is closed.
            args.Callback();
        }
    }
}
