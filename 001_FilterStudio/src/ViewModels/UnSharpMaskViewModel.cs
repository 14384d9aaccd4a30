/*
 * Describes the unsharp mask filter to the plugin layer with a fixed key, effect name, data
 * template resource name, and localized name and info strings. It is the one plugin in this
 * document that does not override EffectTipClassName at all, so it inherits the base value. Params
 * is always empty.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    public class UnSharpMaskViewModel : PluginViewModel
    {
        public UnSharpMaskViewModel()
        {
        }

        public override string UniqueName
        {
            get { return "Basic.UnSharpMask"; }
        }
        public override string UseEffectName
        {
            get { return "UnSharpMaskEffect"; }
        }
        public override string UseResourceName
        {
            get { return "UnSharpMaskEffectTabItemDataTemplate"; }
        }

        public override string Info
        {
            get { return Properties.FilterInfoResources.UnSharpMaskInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.UnSharpMaskName; }
        }

        public override object[] Params
        {
            // A new zero-length array on every read.
            get { return new object[0]; }
        }
    }
}
