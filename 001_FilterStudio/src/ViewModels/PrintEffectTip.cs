/*
 * Maps the first five entries of the Diff array on the first effect, cast to PrintEffectViewModel,
 * to properties Val1 through Val5 for binding. Each setter clones the array, changes one slot and
 * assigns the copy back, so the effect's Diff setter runs and receives a new array reference.
 */
using System.Windows;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Microsoft.Practices.Prism.ViewModel;
using Quarovan.WPFLib.ViewModels;

namespace FilterStudio.ViewModels {
	public class PrintEffectTip : EffectTipViewModel {
		public PrintEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin) {
		}

		Quarovan.WPFLib.ViewModels.PhotoMovie.PrintEffectViewModel Target {
			get {
				return Effects[0] as Quarovan.WPFLib.ViewModels.PhotoMovie.PrintEffectViewModel;
			}
		}

		public double Val1 {
			get {
				return Target.Diff[0];
			}
			set {
				// Cloning instead of writing in place makes the assignment a new reference, so
				// Diff {1,2,3,4,5} with Val1 = 9 assigns {9,2,3,4,5}.
				double[] temp = (double[])Target.Diff.Clone();
				temp[0] = value;
				Target.Diff = temp;
				OnPropertyChanged("Val1");
			}
		}
		public double Val2 {
			get {
				return Target.Diff[1];
			}
			set {
				double[] temp = (double[])Target.Diff.Clone();
				temp[1] = value;
				Target.Diff = temp;
				OnPropertyChanged("Val2");
			}
		}
		public double Val3 {
			get {
				return Target.Diff[2];
			}
			set {
				double[] temp = (double[])Target.Diff.Clone();
				temp[2] = value;
				Target.Diff = temp;
				OnPropertyChanged("Val3");
			}
		}
		public double Val4 {
			get {
				return Target.Diff[3];
			}
			set {
				double[] temp = (double[])Target.Diff.Clone();
				temp[3] = value;
				Target.Diff = temp;
				OnPropertyChanged("Val4");
			}
		}
		public double Val5 {
			get {
				// Diff must hold at least five entries for this property.
				return Target.Diff[4];
			}
			set {
				double[] temp = (double[])Target.Diff.Clone();
				temp[4] = value;
				Target.Diff = temp;
				OnPropertyChanged("Val5");
			}
		}
	}
}
