/*
 * Shows a modal render-complete window bound to the request content, owned by the main view or
 * else the application's main window. It then reports the window's result and resumes the
 * requester.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class RenderCompleteWindowAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            ContentControl owner = this.AssociatedObject as FilterStudio.Views.MainView;
            if (owner == null) owner = Application.Current.MainWindow;

            var window = new RenderCompleteWindow(owner);
            window.DataContext = context.Content;
            window.ShowDialog();

            // DialogResult is a nullable bool, so comparing it with true maps both false and null
            // to not confirmed.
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
