/*
 * Describes the circle blur filter to the plugin layer. It gives a unique key, the effect name,
 * the CircleBlurDataTemplate resource, the tip type CircleBlurEffectTip, and localized name and
 * info strings. It takes no parameters. In this document it is the only plugin that overrides
 * IsRegistration, and it returns true.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;

namespace FilterStudio.ViewModels
{
    public class CircleBlurEffectViewModel : PluginViewModel
    {
        public CircleBlurEffectViewModel()
        {
        }

        public override string UniqueName
        {
            get { return "Basic.CircleBlurEffect"; }
        }
        public override string UseEffectName
        {
            get { return "CircleBlurEffect"; }
        }
        public override string UseResourceName
        {
            get { return "CircleBlurDataTemplate"; }
        }
        public override string EffectTipClassName
        {
            // The tip type named here is the one that handles position syncing and the ratio and
            // degree reset commands.
            get { return typeof(CircleBlurEffectTip).FullName; }
        }

        public override string Info
        {
            get { return Properties.FilterInfoResources.CircleBlurEffectInfo; }
        }

        public override string Name
        {
            get { return Properties.FilterInfoResources.CircleBlurEffectName; }
        }

        public override object[] Params
        {
            get { return new object[0]; }
        }

        /// <summary>
        /// Always returns true. Every other plugin in this document leaves IsRegistration at its
        /// base value.
        /// </summary>
        public override bool IsRegistration
        {
            get
            {
                return true;
            }
        }
    }
}
