/*
 * Describes the overlay filter as a plugin: fixed keys for its unique name, effect name and tab
 * template resource, a localized name and info from FilterInfoResources, and OverlayEffectTip as
 * its tip, reported by full type name.
 */
using System;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Common;

namespace FilterStudio.ViewModels
{
    public class OverlayEffectViewModel :PluginViewModel
    {
        #region コンストラクタ
        public OverlayEffectViewModel() : base() { }
        #endregion
        #region フィルター名
        public override String UniqueName
        {
            get
            {
                return "Basic.OverlayEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "OverlayEffect";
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
                return "OverlayEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // Taken from typeof, so it stays correct if OverlayEffectTip is renamed or moved.
                return typeof(OverlayEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.OverlayEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.OverlayEffectName;
            }
        }
        #endregion
        #region PluginViewModel上書き
        public override object[] Params
        {
            // A new empty array on each read; the overlay filter passes no parameters.
            get { return new object[0]; }
        }
        #endregion
    }
}
