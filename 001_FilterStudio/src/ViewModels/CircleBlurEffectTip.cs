/*
 * Tip view model for the circle blur effect. It works on the first entry of Effects and turns on
 * the position control when it is constructed. After Initialized runs, any change to the effect's
 * CenterPosition or HorzPosition is pushed to the handler through UpdatePositionValue.
 * VertPosition and HorzPosition read and write those same two effect properties. Two lazily
 * created commands reset the ratio and the degree.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace FilterStudio.ViewModels
{
    public class CircleBlurEffectTip : EffectTipViewModel
    {
        #region Members
        private DelegateCommand _circleRatioResetCommand;
        private DelegateCommand _degreeResetCommand;

        #endregion

        #region Constructors
        /// <summary>
        /// Sets ActivePositionControl to true so this tip takes part in position editing.
        /// </summary>
        public CircleBlurEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin) { ActivePositionControl = true;}
        #endregion

        public override void Initialized()
        {
            base.Initialized();
            // Runs after base.Initialized. Each call attaches one more handler, so calling
            // Initialized twice would notify the handler twice for every change.
            this.Effects[0].PropertyChanged += new PropertyChangedEventHandler(CircleBlurEffectTip_PropertyChanged);
        }
        private void CircleBlurEffectTip_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CenterPosition" || e.PropertyName == "HorzPosition")
            {
                // Passes the horizontal value first and the center value second. CenterPosition
                // acts as the vertical coordinate. Both are unboxed as double, so a stored value
                // of any other type throws InvalidCastException.
                Handler.UpdatePositionValue((Double)Effects[0].GetPropValue("HorzPosition"), (Double)Effects[0].GetPropValue("CenterPosition"));
            }
            
        }

        #region Binding Items
        /// <summary>
        /// Maps the generic vertical position onto the effect's CenterPosition property. Setting it
        /// raises the same handler path shown above.
        /// </summary>
        public override double VertPosition
        {
            get
            {
                return (Double)Effects[0].GetPropValue("CenterPosition");
            }
            set { Effects[0].SetPropValue("CenterPosition", value); }
        }

        public override double HorzPosition
        {
            get
            {
                return (Double)Effects[0].GetPropValue("HorzPosition");
            }
            set { Effects[0].SetPropValue("HorzPosition", value); }
        }


        public ICommand CircleRatioResetCommand
        {
            get
            {
                // Creates the command on first read and returns that same instance on every later
                // read.
                if (_circleRatioResetCommand == null)
                {
                    _circleRatioResetCommand = new DelegateCommand(CircleRatioReset);
                }
                return _circleRatioResetCommand;
            }
        }
        private void CircleRatioReset()
        {
            // Puts CircleRatio back to 1.0.
            Effects[0].SetPropValue("CircleRatio",1.0);
        }

        public ICommand DegreeResetCommand
        {
            get
            {
                if (_degreeResetCommand == null)
                {
                    _degreeResetCommand = new DelegateCommand(DegreeReset);
                }
                return _degreeResetCommand;
            }
        }
        private void DegreeReset()
        {
            // Puts Degree back to 0.0.
            Effects[0].SetPropValue("Degree", 0.0);
        }
        #endregion
    }
}
