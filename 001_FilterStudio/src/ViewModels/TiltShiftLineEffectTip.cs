/*
 * Drives the tilt-shift line effect from the position control and two reset commands. Only the
 * vertical position is live: VertPosition reads and writes CenterPosition on the first effect, and
 * when the effect reports a CenterPosition change the handler gets the new value with the
 * horizontal part fixed at 0.5. The subscription is made in Initialized after the base call.
 */
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Common;
using System.ComponentModel;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
namespace FilterStudio.ViewModels
{
    public class TiltShiftLineEffectTip : EffectTipViewModel
    {
        #region コンストラクタ、Initialized上書き
        public TiltShiftLineEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler,plugin) 
        {
            ActivePositionControl = true;
        }
        public override void Initialized()
        {
            base.Initialized();
            Effects[0].PropertyChanged += new PropertyChangedEventHandler(TiltShiftLineEffectTip_PropertyChanged);
        }
        #endregion

        #region 各種値
        void TiltShiftLineEffectTip_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes 0.5 as x, so the marker stays horizontally centred while y follows
            // CenterPosition.
            if (e.PropertyName == "CenterPosition")
            {
                Handler.UpdatePositionValue(0.5, (double)Effects[0].GetPropValue("CenterPosition"));
            }

        }
        public override double VertPosition
        {
            get
            {
                // Unboxes with a direct cast, so CenterPosition must be stored as a double; a
                // boxed int or float would throw InvalidCastException.
                return (double)Effects[0].GetPropValue("CenterPosition");
            }
            set
            {
                // Raises no change itself; when the effect raises CenterPosition, the new value
                // reaches the handler through the subscription above.
                Effects[0].SetPropValue("CenterPosition", value);
            }
        }
        #endregion
        #region DegreeResetCommand
        public ICommand DegreeResetCommand
        {
            get {
                if (_degreeresetcommand == null)
                {
                    _degreeresetcommand = new DelegateCommand(DegreeReset);
                }
                return _degreeresetcommand;
            }
        }
        DelegateCommand _degreeresetcommand;
        private void DegreeReset()
        {
            // Degree resets to 0.0, while saturation below resets to 1.0; both are written as
            // double literals.
            Effects[0].SetPropValue("Degree", 0.0);
        }
        #endregion
        #region SaturationResetCommand
        public ICommand SaturationResetCommand
        {
            get
            {
                if (_saturationResetCommand == null)
                {
                    _saturationResetCommand = new DelegateCommand(SaturationReset);
                }
                return _saturationResetCommand;
            }
        }
        DelegateCommand _saturationResetCommand;
        private void SaturationReset()
        {
            Effects[0].SetPropValue("Saturation", 1.0);
        }
        #endregion
    }
}
