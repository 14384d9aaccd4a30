/*
 * Scrolls the main view's preset list to the style given in the request content. It marks the
 * request unconfirmed only when the trigger is not attached to a MainView.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Interactivity;
using FilterStudio.Views;

namespace FilterStudio.Behaviors
{
    public class ScrollToSelectedPresetAction : TriggerActionBase<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            InteractionRequestedEventArgs args = (InteractionRequestedEventArgs)parameter;
            var context = (Confirmation)args.Context;
            var selectedPreset = context.Content;
            var mainView = this.AssociatedObject as MainView;
            if (mainView != null)
            {
                // The content is read through dynamic, so it must expose a SelectedStyle property
                // or the call throws at run time.
                mainView.EffectPresetUC.ScrollToSelectPreset(((dynamic)selectedPreset).SelectedStyle);
            }
            else
            {
                context.Confirmed = false;
            }
            // The callback runs on both branches, so the requester is always resumed.
            args.Callback();
        }
    }
}
