/*
 * Shows the about box as a modal dialog when a Prism interaction request fires and passes it the
 * serial text from the request content. It then records whether the dialog was accepted and
 * resumes the requester through its callback.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class AboutBoxAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;
            var s = context.Content;
            var mainView = this.AssociatedObject as FilterStudio.Views.MainView;
            var window = new AboutBox(mainView);

            // Content is read through dynamic, so any object with a SerialText property works; an
            // object without one throws at run time.
            window.SerialText = ((dynamic)s).SerialText;

            window.ShowDialog();

            context.Confirmed = window.DialogResult ?? false;

            args.Callback();
        }
    }
}
