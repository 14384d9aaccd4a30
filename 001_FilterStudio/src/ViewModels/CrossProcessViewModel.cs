/*
 * Describes the cross process filter to the plugin layer with constant values. These are its
 * unique key, the effect name CrossProcessEffect, the full type name of CrossProcessEffectTip
 * (which supplies the preset list), the data template resource name, and localized name and info
 * strings. It takes no parameters.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    public class CrossProcessViewModel : PluginViewModel
    {
        public CrossProcessViewModel()
        {
        }
        public override string UniqueName
        {
            get { return "Basic.CrossProcess"; }
        }
        public override string UseEffectName
        {
            get { return "CrossProcessEffect"; }
        }
        public override string EffectTipClassName
        {
            // Pairs this plugin with the tip that builds and applies the tone presets.
            get { return typeof(CrossProcessEffectTip).FullName; }
        }
        public override string UseResourceName
        {
            get { return "CrossProcessEffectTabItemDataTemplate"; }
        }

        public override string Info
        {
            get { return Properties.FilterInfoResources.CrossProcessInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.CrossProcessName; }
        }

        public override object[] Params
        {
            // A new empty array is returned on each read.
            get { return new object[0]; }
        }

    }
}
