/*
 * Clears the selection in the main view's preset list when an interaction request asks for it. If
 * the trigger is on any other element, nothing is unselected and the request is marked
 * unconfirmed.
 */
using System.Windows;
using FilterStudio.Views;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;
using FilterStudio.ViewModels;

namespace FilterStudio.Behaviors
{
    public class UnselectPresetListBoxAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;
            var mainView = this.AssociatedObject as MainView;
            if (mainView != null)
            {
                mainView.EffectPresetUC.UnselectPresetListBox();
            }
            else
            {
                context.Confirmed = false;
            }
            // The callback runs on both branches, so the requester always resumes.
            args.Callback();
        }
    }
}
