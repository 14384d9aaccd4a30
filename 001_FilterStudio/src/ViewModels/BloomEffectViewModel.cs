/*
 * Describes the bloom filter to the plugin layer with fixed values: a unique key, the name of the
 * effect to use, the name of the data template resource, the full type name of its tip view model,
 * and localized name and info strings. The filter takes no constructor parameters.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Contains no state. Every member is an override that returns a constant, a resource string or
    /// a type name.
    /// </summary>
    public class BloomEffectViewModel : PluginViewModel
    {
        public BloomEffectViewModel()
        {
        }

        public override string UniqueName
        {
            get { return "Basic.BloomEffect"; }
        }
        public override string UseEffectName
        {
            get { return "BloomEffect"; }
        }
        public override string UseResourceName
        {
            get { return "BloomEffectTabItemDataTemplate"; }
        }
        public override string EffectTipClassName
        {
            // Returns the full type name of BloomEffectTip as a string, not a type or an instance.
            get { return typeof(BloomEffectTip).FullName; }
        }

        public override string Info
        {
            get { return Properties.FilterInfoResources.BloomEffectInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.BloomEffectName; }
        }

        public override object[] Params
        {
            // Builds a new empty array on each read, so callers never share one array instance.
            get { return new object[0]; }
        }
    }
}
