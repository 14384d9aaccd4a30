/*
 * Adds two lazily created commands that reset properties on the first effect by name, setting
 * CenterPosition to 0.5 and Force to 2.0.
 */
using System.Windows;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Quarovan.WPFLib.ViewModels;

namespace FilterStudio.ViewModels {
	public class OverlayEffectTip : EffectTipViewModel {
		public OverlayEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin) {
		}

		private DelegateCommand _centerPositionResetCommand;
		private DelegateCommand _forceResetCommand;
		public ICommand CenterPositionResetCommand {
			get {
				// Created on first access and then cached, so every binding gets the same command
				// instance.
				if (null == _centerPositionResetCommand) {
					_centerPositionResetCommand = new DelegateCommand(CenterPositionReset);
				}
				return _centerPositionResetCommand;
			}
		}

		public void CenterPositionReset() {
			// The property is named by a string, so renaming it on the effect would not be caught
			// at compile time.
			Effects[0].SetPropValue("CenterPosition", 0.5);
		}

		public ICommand ForceResetCommand {
			get {
				if (null == _forceResetCommand) {
					_forceResetCommand = new DelegateCommand(ForceReset);
				}
				return _forceResetCommand;
			}
		}

		public void ForceReset() {
			Effects[0].SetPropValue("Force", 2.0);
		}
	}
}
