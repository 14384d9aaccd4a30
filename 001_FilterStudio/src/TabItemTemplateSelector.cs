/*
 * Chooses a tab item's data template by looking up a resource from the container: effect tips
 * supply their own key, and any other item uses its ToString text.
 */
using System.Windows;
using System.Windows.Controls;
using FilterStudio.ViewModels;

namespace FilterStudio
{
    internal class TabItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cp = container as FrameworkElement;
            if (item == null)
                return null;
            EffectTipViewModel tip = item as EffectTipViewModel;
            if (tip != null)
            {
                return (DataTemplate)cp.FindResource(tip.ResourceKey);
            }
            // FindResource throws if no resource has this key.
            return (DataTemplate)cp.FindResource(item.ToString());
        }
    }
}
