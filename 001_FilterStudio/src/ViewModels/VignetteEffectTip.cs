/*
 * Exposes the vignette effect's shadow color as four channel values and its center as horizontal
 * and vertical positions for the position control. Each setter rebuilds the whole DesignColor or
 * Point from the current value with one part replaced, and assigns it to the first effect. Changes
 * on the effect come back through the PropertyChanged subscription made in Initialized: a
 * ShadowColor change re-raises all four channels, and a CenterPosition change is pushed to the
 * handler.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.Common;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
namespace FilterStudio.ViewModels
{
    public class VignetteEffectTip : EffectTipViewModel
    {
        #region コンストラクタ、Initialized上書き
        public VignetteEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler,plugin) 
        {
            //ポジションコントロールをアクティブ
            ActivePositionControl = true;
        }
        public override void Initialized()
        {
            base.Initialized();
            //エフェクトプロパティ変更イベントの登録
            Effects[0].PropertyChanged += ColorPickerEffectTip_PropertyChanged;
        }
        #endregion
        #region ターゲットプロパティ
        /// <summary>
        /// Resolves the library's VignetteEffectViewModel from the first entry of Effects on every
        /// access; the as cast gives null if that entry is another type.
        /// </summary>
        private Quarovan.WPFLib.ViewModels.PhotoMovie.VignetteEffectViewModel Target
        {
            get { return Effects[0] as Quarovan.WPFLib.ViewModels.PhotoMovie.VignetteEffectViewModel; }
        }
        #endregion
        #region AspectResetCommand
        public ICommand AspectResetCommand
        {
            get{
                if (_aspectresetcommand == null){
                    _aspectresetcommand = new DelegateCommand(AspectReset);
                }
                return _aspectresetcommand;
            }
        }
        DelegateCommand _aspectresetcommand;
        /// <summary>
        /// Resets the aspect to 1.0 through the generic SetPropValue rather than through Target.
        /// </summary>
        public void AspectReset()
        {
            Effects[0].SetPropValue("Aspect", 1.0);
        }
        #endregion

        #region 各種値
        /// <summary>
        /// One ShadowColor change may alter any channel, so all four are raised.
        /// </summary>
        void ColorPickerEffectTip_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShadowColor")
            {
                OnPropertyChanged("Red");
                OnPropertyChanged("Green");
                OnPropertyChanged("Blue");
                OnPropertyChanged("Alpha");
            }
            else if (e.PropertyName == "CenterPosition")
            {
                // Both coordinates are passed, unlike the tilt-shift tip, because the vignette
                // center moves on both axes.
                Handler.UpdatePositionValue(Target.CenterPosition.X, Target.CenterPosition.Y);
            }
        }
        public double Red
        {
            get{
                return Target.ShadowColor.Red;
            }
            set{
                // Builds a new color instead of editing Target.ShadowColor in place, so the change
                // goes through the effect's ShadowColor setter with all four channels set.
                DesignColor c = new DesignColor();
                c.Red =value;
                c.Green = Target.ShadowColor.Green;
                c.Blue = Target.ShadowColor.Blue;
                c.Alpha = Target.ShadowColor.Alpha;
                Target.ShadowColor = c;
                OnPropertyChanged("Red");
            }
        }
        public double Green
        {
            get{
                return Target.ShadowColor.Green;
            }
            set{
                DesignColor c = new DesignColor();
                c.Red = Target.ShadowColor.Red;
                c.Green=value;
                c.Blue = Target.ShadowColor.Blue;
                c.Alpha = Target.ShadowColor.Alpha;
                Target.ShadowColor = c;
                OnPropertyChanged("Green");
            }
        }
        public double Blue
        {
            get{
                return Target.ShadowColor.Blue;
            }
            set{
                DesignColor c = new DesignColor();
                c.Red = Target.ShadowColor.Red;
                c.Green = Target.ShadowColor.Green;
                c.Blue =value;
                c.Alpha = Target.ShadowColor.Alpha;
                Target.ShadowColor = c;
                OnPropertyChanged("Blue");
            }
        }
        public double Alpha
        {
            get{
                return Target.ShadowColor.Alpha;
            }
            set{
                DesignColor c= new DesignColor();
                c.Red = Target.ShadowColor.Red;
                c.Green = Target.ShadowColor.Green;
                c.Blue = Target.ShadowColor.Blue;
                c.Alpha = value;
                Target.ShadowColor = c;
                OnPropertyChanged("Alpha");
            }
        }
        public override double VertPosition
        {
            get
            {
                return Target.CenterPosition.Y;
            }
            set
            {
                // Point is a struct returned by value, so Y cannot be set on Target.CenterPosition
                // directly; a new Point keeps X and takes the new Y.
                Target.CenterPosition = new System.Windows.Point(Target.CenterPosition.X, value);
                OnPropertyChanged("VertPosition");
            }
        }
        public override double HorzPosition
        {
            get
            {
                return Target.CenterPosition.X;
            }
            set
            {
                // Same pattern for X, keeping the current Y.
                Target.CenterPosition = new System.Windows.Point(value, Target.CenterPosition.Y);
                OnPropertyChanged("HorzPosition");
            }
        }
        #endregion
        }
    }
