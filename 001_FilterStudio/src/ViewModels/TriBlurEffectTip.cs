/*
 * Wraps the first entry of Effects with two combined settings. BlendRate writes one value to both
 * BlendLevel1 and BlendLevel2. BlurScale writes the value to Scale2 and that value times BlurGap
 * to Scale1. Initialized subscribes to the effect's PropertyChanged after base initialization, so
 * changes made directly on the effect are raised again as BlendRate or BlurScale notifications.
 */
using System.ComponentModel.Composition;
using System.ComponentModel;
using FilterStudio.Models;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Display of Tri-blur Effect
    /// </summary>
    public class TriBlurEffectTip : EffectTipViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handler">MainViewModel of the Plugin Manager</param>
        /// <param name="plugin">PluginViewModel of this filter</param>
        public TriBlurEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin)
        {
        }

        /// <summary>
        /// Prepare for Initialize
        /// </summary>
        public override void Initialized()
        {
            base.Initialized();
            // The handler is added on each Initialized call, so calling it twice would raise every
            // notification twice.
            this.Effects[0].PropertyChanged += new PropertyChangedEventHandler(TriBlurEffectTip_PropertyChanged);
        }

        /// <summary>
        /// PropertyChanged Event of Tri-blur
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TriBlurEffectTip_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only BlendLevel1 is watched because BlendRate reads only that property; changes to
            // BlendLevel2 raise nothing here.
            if (e.PropertyName == "BlendLevel1")
            {
                base.OnPropertyChanged("BlendRate");
            }
            // Scale1 and Scale2 both map to BlurScale because its setter writes both of them.
            if (e.PropertyName == "Scale1")
            {
                base.OnPropertyChanged("BlurScale");
            }
            if (e.PropertyName == "Scale2")
            {
                base.OnPropertyChanged("BlurScale");
            }
        }

        /// <summary>
        /// BlendRate
        /// </summary>
        public double BlendRate
        {
            get {return (double)this.Effects[0].GetPropValue("BlendLevel1");}
            set
            {
                this.Effects[0].SetPropValue("BlendLevel1", value);
                this.Effects[0].SetPropValue("BlendLevel2", value);
                base.OnPropertyChanged("BlendRate");
            }
        }

        /// <summary>
        /// BlurScale
        /// </summary>
        public double BlurScale
        {
            get 
            {
                return (double)this.Effects[0].GetPropValue("Scale2");
            }
            set
            {
                // For example, setting 4.0 gives Scale1 = 4.0 * 0.25 = 1.0 and Scale2 = 4.0; the
                // getter returns Scale2, so reading back yields 4.0.
                var scale1 = value * BlurGap;
                var scale2 = value;

                this.Effects[0].SetPropValue("Scale1", scale1);
                this.Effects[0].SetPropValue("Scale2", scale2);
                base.OnPropertyChanged("BlurScale");
            }
        }

        /// <summary>
        /// BlurGapScale 
        /// </summary>
        public double BlurGap
        {
            // This returns a fixed 0.25 and the setter ignores assignments, so Scale1 set through
            // BlurScale is always a quarter of Scale2.
            get { return 0.25f; }
            set
            {
            }
        }

    }
}
