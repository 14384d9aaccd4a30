/*
 * Describes the tri blur filter to the plugin layer. It gives a fixed key, the effect name
 * TriBlurEffect, a data template resource name and the full type name of TriBlurEffectTip. Its
 * localized name and info come from the MultiBlur resource entries, not from entries named after
 * TriBlur.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    public class TriBlurEffectViewModel : PluginViewModel
    {
        public TriBlurEffectViewModel()
        {
        }

        public override string UniqueName
        {
            get { return "Basic.TriBlurEffect"; }
        }
        public override string UseEffectName
        {
            get { return "TriBlurEffect"; }
        }
        public override string UseResourceName
        {
            get { return "TriBlurEffectTabItemDataTemplate"; }
        }
        public override string EffectTipClassName
        {
            get { return typeof(TriBlurEffectTip).FullName; }
        }

        public override string Info
        {
            // Reads the MultiBlurInfo resource, so editing that entry changes the text shown for
            // this filter.
            get { return Properties.FilterInfoResources.MultiBlurInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.MultiBlurName; }
        }

        public override object[] Params
        {
            // Returns a new empty array each time.
            get { return new object[0]; }
        }
    }
}
