/*
 * Exposes two lazily built reset commands for a contrast and brightness tip. One writes 0.0 to
 * Contrast on the first entry of Effects, and the other writes 0.0 to Brightness on the second, so
 * Effects needs at least two entries before the brightness command runs.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows;
using FilterStudio.Models;
using Microsoft.Practices.Prism.Commands;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Contrast Display
    /// </summary>
    public class ContrastAndBrightEffectTip : EffectTipViewModel
    {
        public ContrastAndBrightEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin)
        {
        }

        private DelegateCommand _contrastresetcommand;

        /// <summary>
        /// Contrast Reset Command
        /// </summary>
        public ICommand ContrastResetCommand
        {
            get
            {
                // The command is created on first read and then reused, so every binding that
                // reads this property gets the same instance.
                if (_contrastresetcommand == null)
                {
                    _contrastresetcommand = new DelegateCommand(ContrastReset);
                }
                return _contrastresetcommand;
            }
        }

        /// <summary>
        /// Reset Contrast
        /// </summary>
        public void ContrastReset()
        {
            this.Effects[0].SetPropValue("Contrast", 0.0);
        }

        private DelegateCommand _brightnessresetcommand;

        /// <summary>
        /// Brightness Reset Command
        /// </summary>
        public ICommand BrightnessResetCommand
        {
            get {   
                if(_brightnessresetcommand == null)
                {
                    _brightnessresetcommand = new DelegateCommand(BrightnessReset);
                }
                return _brightnessresetcommand; }
        }

        /// <summary>
        /// Reset Brightness
        /// </summary>
        void BrightnessReset()
        {
            // This uses index 1 while the contrast reset uses index 0; with fewer than two effects
            // this throws.
            this.Effects[1].SetPropValue("Brightness", 0.0);
        }
    }
}
