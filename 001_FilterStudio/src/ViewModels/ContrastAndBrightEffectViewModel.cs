/*
 * Describes the contrast and brightness filter to the plugin layer with constant values. These are
 * its unique key, the effect name, the data template resource name, the full type name of
 * ContrastAndBrightEffectTip, and localized name and info strings. Params is always empty.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    public class ContrastAndBrightEffectViewModel : PluginViewModel
    {
        public ContrastAndBrightEffectViewModel()
        {
        }

        public override string UniqueName
        {
            get { return "Basic.ContrastAndBrightEffect"; }
        }
        public override string UseEffectName
        {
            get { return "ContrastAndBrightEffect"; }
        }
        public override string UseResourceName
        {
            get { return "ContrastAndBrightTabItemDataTemplate"; }
        }
        public override string EffectTipClassName
        {
            // Returns the name as a string from typeof, so renaming the tip class keeps this value
            // in step.
            get { return typeof(ContrastAndBrightEffectTip).FullName; }
        }

        public override string Info
        {
            get { return Properties.FilterInfoResources.ContrastAndBrightEffectInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.ContrastAndBrightEffectName; }
        }

        public override object[] Params
        {
            // Returns a fresh zero-length array on each read.
            get { return new object[0]; }
        }
    }
}
