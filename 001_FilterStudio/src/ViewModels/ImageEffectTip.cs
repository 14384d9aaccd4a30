/*
 * Exposes three commands that each write a neutral value to the first entry of Effects, resetting
 * its translation, scale or rotation. Each command is built on its first read and cached, so
 * bindings always get the same instance.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Windows;


namespace FilterStudio.ViewModels
{
    public class ImageEffectTip : EffectTipViewModel
    {

        /// <summary>
        /// Both constructors only forward their arguments to the base class.
        /// </summary>
        public ImageEffectTip(MainViewModel handler, string header, string resourcekey) : base(handler, header, resourcekey)
        {
        }

        public ImageEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin)
        {
        }

        private DelegateCommand _positionresetcommand;
        public ICommand PositionResetCommand
        {
            get
            {
                // Creation is deferred to the first get; later gets return the cached command.
                if (_positionresetcommand == null)
                {
                    _positionresetcommand = new DelegateCommand(PositionReset);
                }
                return _positionresetcommand;
            }
        }
        public void PositionReset()
        {
            // Effects must hold at least one entry, since index 0 is read; the offset goes back to
            // the origin.
            Effects[0].SetPropValue("BaseImageTranslate", new Point(0, 0));
        }
        private DelegateCommand _scaleresetcommand;
        public ICommand ScaleResetCommand
        {
            get
            {
                if (_scaleresetcommand == null)
                {
                    _scaleresetcommand = new DelegateCommand(ScaleReset);
                }
                return _scaleresetcommand;
            }
        }
        public void ScaleReset()
        {
            // A scale of 1.0 restores the unscaled size.
            Effects[0].SetPropValue("BaseImageScale", 1.0);
        }

        private DelegateCommand _rotateresetcommand;
        public ICommand RotateResetCommand
        {
            get
            {
                if (_rotateresetcommand == null)
                {
                    _rotateresetcommand = new DelegateCommand(RotateReset);
                }
                return _rotateresetcommand;
            }
        }
        public void RotateReset()
        {
            // A rotation of 0.0 removes any turn.
            Effects[0].SetPropValue("BaseImageRotate", 0.0);
        }
    }
}
