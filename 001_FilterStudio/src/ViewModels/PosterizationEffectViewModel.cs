/*
 * Holds three plugin descriptions, for posterization, print and blur. Each has fixed keys, a
 * localized name and info from FilterInfoResources, and an empty parameter list. All three also
 * implement IAutoRegistCanceled, unlike ColorPickerEffectViewModel or EmbossEffectViewModel.
 * Posterization and print name their own tip classes; blur returns the base class's tip name
 * unchanged.
 */
using System;

namespace FilterStudio.ViewModels
{
    #region PosterizationEffect
    /// <summary>
    /// The class declares nothing beyond PluginViewModel overrides for IAutoRegistCanceled, so
    /// whatever the interface changes is decided by code that tests for it.
    /// </summary>
    public class PosterizationEffectViewModel : PluginViewModel , IAutoRegistCanceled
    {
        #region コンストラクタ
        public PosterizationEffectViewModel() : base() { }
        #endregion

        #region フィルター名
        public override String UniqueName
        {
            get
            {
                return "Basic.PosterizationEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "PosterizationEffect";
            }
        }
        #endregion
        #region TabItemControl DataTemplateのリソース名
        public override string UseResourceName
        {
            get
            {
                // Unlike most keys here this one omits "Effect", so the template resource must be
                // declared under exactly PosterizationTabItemDataTemplate.
                return "PosterizationTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // Taken from typeof, so it stays correct if PosterizationEffectTip is renamed or
                // moved.
                return typeof(PosterizationEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.PosterizationEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.PosterizationEffectName;
            }
        }
        #endregion
        #region PluginViewModel上書き
        public override object[] Params
        {
            // Empty: posterization passes no parameters.
            get { return new object[0]; }
        }
        #endregion
    }
    #endregion
    #region PrintEffect
    public class PrintEffectViewModel : PluginViewModel , IAutoRegistCanceled
    {
        #region コンストラクタ
        public PrintEffectViewModel() : base() { }
        #endregion

        #region フィルター名
        public override String UniqueName
        {
            get
            {
                // Print filter identifier, following the same "Basic." prefix plus effect name
                // pattern as the others.
                return "Basic.PrintEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "PrintEffect";
            }
        }
        #endregion
        #region TabItemControl DataTemplateのリソース名
        public override string UseResourceName
        {
            get
            {
                return "PrintEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // PrintEffectTip, resolved through typeof like the posterization tip.
                return typeof(PrintEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.PrintEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.PrintEffectName;
            }
        }
        #endregion
        #region PluginViewModel上書き
        public override object[] Params
        {
            // A new empty array on each read; print passes no parameters.
            get { return new object[0]; }
        }
        #endregion
    }
    #endregion
    #region BlurEffect
    public class BlurEffectViewModel : PluginViewModel , IAutoRegistCanceled
    {
        #region コンストラクタ
        public BlurEffectViewModel() : base() { }
        #endregion

        #region フィルター名
        public override String UniqueName
        {
            get
            {
                // The identifier and effect name say BlurEffect, while the displayed name and info
                // come from the SimpleBlur resource entries.
                return "Basic.BlurEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "BlurEffect";
            }
        }
        #endregion
        #region TabItemControl DataTemplateのリソース名
        public override string UseResourceName
        {
            get
            {
                return "BlurEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // Overridden only to return base.EffectTipClassName, so blur gets whatever tip the
                // base class names rather than a dedicated tip type.
                return base.EffectTipClassName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.SimpleBlurInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.SimpleBlurName;
            }
        }
        #endregion
        #region PluginViewModel上書き
        public override object[] Params
        {
            // A new empty array on each read; blur passes no parameters.
            get { return new object[0]; }
        }
        #endregion
    }
    #endregion
}
