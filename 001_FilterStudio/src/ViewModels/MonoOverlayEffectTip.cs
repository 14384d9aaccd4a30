/*
 * Exposes the first effect's FilterColor as separate Red, Green, Blue and GrayLevel properties for
 * binding. Each setter builds a new DesignColor that copies the other channels and Alpha, assigns
 * it back, then raises change notification. A handler attached in Initialized re-raises all four
 * names whenever FilterColor changes on the effect, so changes made outside this class reach
 * bindings only after Initialized has run.
 */
using System.Windows;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.Common;
using System.ComponentModel;

namespace FilterStudio.ViewModels {
	public class MonoOverlayEffectTip : EffectTipViewModel {
		public MonoOverlayEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin) {
		}

		/// <summary>
		/// Yields null when the first effect is not a MonoOverlayEffectViewModel.
		/// </summary>
		Quarovan.WPFLib.ViewModels.PhotoMovie.MonoOverlayEffectViewModel Target {
			get {
				return Effects[0] as Quarovan.WPFLib.ViewModels.PhotoMovie.MonoOverlayEffectViewModel;
			}
		}

		public override void Initialized() {
			base.Initialized();

			Effects[0].PropertyChanged += new PropertyChangedEventHandler(MonoOverlayEffectTip_PropertyChanged);
		}

		/// <summary>
		/// Fires for FilterColor changes from any source, including this class's own setters, so a
		/// name can be raised twice for one edit.
		/// </summary>
		void MonoOverlayEffectTip_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "FilterColor") {
				OnPropertyChanged("Red");
				OnPropertyChanged("Green");
				OnPropertyChanged("Blue");
				OnPropertyChanged("GrayLevel");
			}
		}

		public double Red {
			get {
				return Target.FilterColor.Red;
			}
			set {
				DesignColor c = new DesignColor() { Red = value, Green = Target.FilterColor.Green, Blue = Target.FilterColor.Blue, Alpha = Target.FilterColor.Alpha };
				Target.FilterColor = c;
				OnPropertyChanged("Red");
			}
		}

		public double Green {
			get {
				return Target.FilterColor.Green;
			}
			set {
				DesignColor c = new DesignColor() { Red = Target.FilterColor.Red, Green = value, Blue = Target.FilterColor.Blue, Alpha = Target.FilterColor.Alpha };
				Target.FilterColor = c;
				OnPropertyChanged("Green");
			}
		}

		public double Blue {
			get {
				return Target.FilterColor.Blue;
			}
			set {
				DesignColor c = new DesignColor() { Red = Target.FilterColor.Red, Green = Target.FilterColor.Green, Blue = value, Alpha = Target.FilterColor.Alpha };
				Target.FilterColor = c;
				OnPropertyChanged("Blue");
			}
		}

		public double GrayLevel {
			get {
				// Gray is read from the red channel alone, so color (0.3, 0.5, 0.7) reports
				// GrayLevel 0.3.
				return Target.FilterColor.Red;
			}
			set {
				// Writes one value to all three channels and keeps Alpha.
				DesignColor c = new DesignColor() { Red = value, Green = value, Blue = value, Alpha = Target.FilterColor.Alpha };
				Target.FilterColor = c;
				OnPropertyChanged("Red");
				OnPropertyChanged("Green");
				OnPropertyChanged("Blue");
				OnPropertyChanged("GrayLevel");
			}
		}
	}
}
