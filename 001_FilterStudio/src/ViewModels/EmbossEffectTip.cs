/*
 * Subclasses EffectTipViewModel without adding members, so all its state and behavior come from
 * the base class.
 */
using System.Windows;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Quarovan.WPFLib.ViewModels;

namespace FilterStudio.ViewModels {
	public class EmbossEffectTip : EffectTipViewModel {
		public EmbossEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin) {
		}
	}
}
