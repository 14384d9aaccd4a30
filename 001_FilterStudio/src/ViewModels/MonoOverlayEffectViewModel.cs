/*
 * Describes the mono overlay filter as a plugin, with fixed keys, a localized name and info from
 * FilterInfoResources, and MonoOverlayEffectTip as its tip, reported by full type name.
 */
using System;

namespace FilterStudio.ViewModels
{
    public class MonoOverlayEffectViewModel : PluginViewModel
    {
        #region コンストラクタ
        public MonoOverlayEffectViewModel() : base() { }
        #endregion

        #region フィルタークラス名
        public override String UniqueName
        {
            get
            {
                return "Basic.MonoOverlayEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "MonoOverlayEffect";
            }
        }
        #endregion
        #region TabItemControl DataTemplateのリソース名
        public override string UseResourceName
        {
            get
            {
                // A resource key for the tab item template, so any change here has to match the
                // key under which that DataTemplate is declared.
                return "MonoOverlayEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // MonoBlendEffectViewModel names this same class, so a change to
                // MonoOverlayEffectTip affects both filters.
                return typeof(MonoOverlayEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.MonoOverlayEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.MonoOverlayEffectName;
            }
        }
        #endregion

        public override object[] Params
        {
            // A new empty array on each read; the filter passes no parameters.
            get { return new object[0]; }
        }
   }
}
