/*
 * Opens a modal window for naming a user style, bound to the request content. It reports whether
 * the name was accepted through the Prism confirmation before the callback resumes the view model.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class SetUserStyleNameAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            ContentControl owner = this.AssociatedObject as FilterStudio.Views.MainView;
            if (owner == null) owner = Application.Current.MainWindow;

            var window = new UserstyleNameWindow(owner)
            {
                DataContext = context.Content
            };
            window.ShowDialog();

            // A window closed without a result yields null, which becomes false.
            context.Confirmed = window.DialogResult ?? false;

            args.Callback();
        }
    }
}
