/*
 * Describes the color picker filter as a plugin: fixed keys for its unique name, effect name and
 * tab template resource, a localized name and info text from FilterInfoResources, and
 * ColorPickerEffectTip as its tip type, reported by full type name.
 */
using System;

namespace FilterStudio.ViewModels
{
    public class ColorPickerEffectViewModel : PluginViewModel
    {
        #region コンストラクタ
        public ColorPickerEffectViewModel() : base() { }
        #endregion
        #region フィルター名
        public override String UniqueName
        {
            get
            {
                return "Basic.ColorPickerEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "ColorPickerEffect";
            }
        }
        #endregion
        #region TabItemControl DataTemplateのリソース名
        public override string UseResourceName
        {
            get
            {
                return "ColorPickerEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // Uses typeof rather than a literal, so the name follows any rename or namespace
                // change of the tip class.
                return typeof(ColorPickerEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.ColorPickerEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.ColorPickerEffectName;
            }
        }
        #endregion
        public override object[] Params
        {
            get{
                // A new empty array on each read; this filter passes no parameters.
                return new object[0];
            }
        }
    }
}
