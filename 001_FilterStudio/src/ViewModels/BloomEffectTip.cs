using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows;
using FilterStudio.Models;
using Microsoft.Practices.Prism.Commands;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Display of Bloom Effect
    /// </summary>
    public class BloomEffectTip : EffectTipViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handler">MainViewModel of the Plugin Manager</param>
        /// <param name="plugin">PluginViewModel of this filter</param>
        public BloomEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin)
        {
        }

        private DelegateCommand _bloomresetcommand;

        /// <summary>
        /// Command of Saturation Reset
        /// </summary>
        public ICommand BloomResetcommand
        {
            get
            {
                // Created on first read and reused after that, so every binding to this property
                // shares one command instance.
                if (_bloomresetcommand == null)
                {
                    _bloomresetcommand = new DelegateCommand(SaturationReset);
                }
                return _bloomresetcommand;
            }
        }

        /// <summary>
        /// Reset Saturation of original image
        /// </summary>
        public void SaturationReset()
        {
            // Writes the fixed value 1.0 into the first entry of Effects. The reset never restores
            // a value set earlier by the user.
            this.Effects[0].SetPropValue("BaseSaturation", 1.0);
        }
    }
}
