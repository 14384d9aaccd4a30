/*
 * Describes the vignette filter to the plugin layer with constant values: its unique key, the
 * effect name, the data template resource name, the full type name of VignetteEffectTip, and
 * localized name and info strings. It takes no parameters.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    public class VignetteEffectViewModel : PluginViewModel
    {
        public VignetteEffectViewModel()
        {
        }

        public override string UniqueName
        {
            get { return "Basic.VignetteEffect"; }
        }
        public override string UseEffectName
        {
            get { return "VignetteEffect"; }
        }
        public override string UseResourceName
        {
            get { return "VignetteEffectTabItemDataTemplate"; }
        }
        public override string EffectTipClassName
        {
            // Passes the tip type as a full name string taken from typeof.
            get { return typeof(VignetteEffectTip).FullName; }
        }

        public override string Info
        {
            get { return Properties.FilterInfoResources.VignetteEffectInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.VignetteEffectName; }
        }
        public override object[] Params
        {
            // Returns a fresh empty array on each read.
            get { return new object[0]; }
        }
    }
}
