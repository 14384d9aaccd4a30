/*
 * Displays the request content in a modal information window, owned by the main view or else the
 * application's main window. It returns whether the window was closed with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class InformationWindowAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            ContentControl owner = this.AssociatedObject as FilterStudio.Views.MainView;
            if (owner == null) owner = Application.Current.MainWindow;
                        // The content is passed to the constructor and also set as DataContext, so
                        // the window receives it both ways.
                        var window = new InformationWindow(owner, context.Content);
            window.DataContext = context.Content;
            window.ShowDialog();

            if(window.DialogResult == true){
                context.Confirmed = true;
            }
            else{
                context.Confirmed = false;
            }

            // The callback resumes the requester only after the window has closed, since
            // ShowDialog blocks until then.
            args.Callback();
        }
    }
}
