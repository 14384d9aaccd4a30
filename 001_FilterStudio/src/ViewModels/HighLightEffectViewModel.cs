/*
 * Describes the highlight filter to the plugin layer with a fixed key, effect name, data template
 * resource name, and localized name and info strings. The tip class name comes straight from the
 * base class, so no filter-specific tip is supplied. Params is always empty.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    public class HighLightEffectViewModel : PluginViewModel
    {
        public HighLightEffectViewModel()
        {
        }

        public override string UniqueName
        {
            get { return "Basic.HighLightEffect"; }
        }
        public override string UseEffectName
        {
            get { return "HighLightEffect"; }
        }
        public override string UseResourceName
        {
            get { return "HighLightEffectTabItemDataTemplate"; }
        }
        public override string EffectTipClassName
        {
            // Returns the base class value, giving this filter whatever default tip type
            // PluginViewModel defines.
            get { return base.EffectTipClassName; }
        }

        public override string Info
        {
            get { return Properties.FilterInfoResources.HighLightEffectInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.HighLightEffectName; }
        }

        public override object[] Params
        {
            // Creates a new empty array each time.
            get { return new object[0]; }
        }
    }
}
