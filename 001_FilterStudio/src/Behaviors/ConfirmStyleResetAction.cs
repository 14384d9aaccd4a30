/*
 * Asks the user in a modal confirmation window, using the style-reset message from resources,
 * whether to go on. It hands a true or false answer back through the Prism confirmation.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Interactivity;

namespace FilterStudio.Behaviors
{
    public class ConfirmStyleResetAction : TriggerActionBase<FrameworkElement>
    {
        // ユーザスタイルを持つプリセット読み込み時に確認ウィンドウを表示する
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;

            ContentControl owner = this.AssociatedObject as FilterStudio.Views.MainView;
            // When the trigger is not attached to the main view, the application's main window
            // owns the dialog instead.
            if (owner == null) owner = Application.Current.MainWindow;
            var window = new ConfirmWindow(owner, FilterStudio.Properties.Resources.Confirm_ResetStyle);
            window.ShowDialog();

            if(window.DialogResult == true){
                context.Confirmed = true;
            }
            else{
                context.Confirmed = false;
            }
            // Invoking the callback lets the view model continue; it then reads Confirmed, which
            // is true only when the dialog returned true.
            args.Callback();
        }
    }
}
