/*
 * Lets the user pick up to three colors for the color picker effect through a dialog. PickColor1,
 * PickColor2 and PickColor3 read and write PickColor, SubPickColor1 and SubPickColor2 on the first
 * effect of the tip. A button bound to ColorPickerButtonClickedCommand passes a property name.
 * ColorPickerButtonClicked then refreshes the preview and raises ColorPickerWindowRequest with a
 * context holding the preview bitmap and the current color, and copies the chosen color back only
 * when the request is confirmed.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.Common;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
namespace FilterStudio.ViewModels
{
    public class ColorPickerEffectTip : EffectTipViewModel
    {
        #region コンストラクタ、Initialized上書き
        public ColorPickerEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler,plugin) { }
        public override void Initialized()
        {
            base.Initialized();
        }
        #endregion
        #region ターゲットプロパティ
        /// <summary>
        /// Resolves the library's ColorPickerEffectViewModel from the first entry of Effects on
        /// every access; the as cast yields null when that entry is another type.
        /// </summary>
        private Quarovan.WPFLib.ViewModels.PhotoMovie.ColorPickerEffectViewModel Target
        {
            get { return Effects[0] as Quarovan.WPFLib.ViewModels.PhotoMovie.ColorPickerEffectViewModel; }
        }
        #endregion

        #region リクエストコマンド
        InteractionRequest<Confirmation> _colorPickerWindowRequest = new InteractionRequest<Confirmation>();
        public InteractionRequest<Confirmation> ColorPickerWindowRequest
        {
            get {
                return _colorPickerWindowRequest;
            }
        }
        #endregion
        #region PickColor
        /// <summary>
        /// Maps to PickColor on the effect. The setter skips the write when the value is unchanged
        /// but raises PickColor1 either way, so bindings refresh even on a no-op set.
        /// </summary>
        public DesignColor PickColor1
        {
            get
            {
                return Target.PickColor;
            }
            set
            {
                if (Target.PickColor != value)
                {
                    Target.PickColor = value;
                }
                OnPropertyChanged("PickColor1");
            }
        }
        /// <summary>
        /// Maps to SubPickColor1, so the number in the name is one ahead of the effect's property;
        /// PickColor3 likewise maps to SubPickColor2.
        /// </summary>
        public DesignColor PickColor2
        {
            get
            {
                return Target.SubPickColor1;
            }
            set
            {
                if (Target.SubPickColor1 != value)
                {
                    Target.SubPickColor1 = value;
                }
                OnPropertyChanged("PickColor2");
            }
        }
        public DesignColor PickColor3
        {
            get
            {
                return Target.SubPickColor2;
            }
            set
            {
                if (Target.SubPickColor2 != value)
                {
                    Target.SubPickColor2 = value;
                }
                OnPropertyChanged("PickColor3");
            }
        }
        #endregion
        #region ColorPickerButtonClickedCommand,ColorPickerInteractionCallBack
        public ICommand ColorPickerButtonClickedCommand
        {
            get{
                if(_colorPickerButtonClickedCommand ==null){
                    _colorPickerButtonClickedCommand = new DelegateCommand<string>(ColorPickerButtonClicked);
                }   
                return _colorPickerButtonClickedCommand;
            }
        }
        DelegateCommand<string> _colorPickerButtonClickedCommand;
        /// <summary>
        /// PickName is the command parameter. PickColor2 and PickColor3 are matched exactly, and
        /// anything else, including null, falls back to PickColor1.
        /// </summary>
        public void ColorPickerButtonClicked(string PickName)
        {
            // Refreshes the preview first, so PreviewBitmap holds the current image when it is
            // handed to the dialog context.
            UpdatePreview();
            ColorPickerWindowViewModel context = new ColorPickerWindowViewModel();
            context.PreviewBitmap = PreviewBitmap;
            if (PickName == "PickColor2")
            {
                context.PickColor = PickColor2;
            }
            else if (PickName == "PickColor3")
            {
                context.PickColor = PickColor3;
            }
            else
            {
                context.PickColor = PickColor1;
            }
            bool callbackresult = false;
            ColorPickerWindowRequest.Raise(
                new Confirmation() { Content = context },
                result =>
                {
                    callbackresult = result.Confirmed;
                }
                );
            // Read straight after Raise returns, so the color is applied only if the callback has
            // already set callbackresult by then; otherwise it stays false and the colors are
            // untouched.
            if (callbackresult)
            {
                if (PickName == "PickColor2")
                {
                    PickColor2 = context.PickColor;
                }
                else if (PickName == "PickColor3")
                {
                    PickColor3 = context.PickColor;
                }
                else
                {
                    PickColor1 = context.PickColor;
                }
            }
        }
        #endregion
    }
}
