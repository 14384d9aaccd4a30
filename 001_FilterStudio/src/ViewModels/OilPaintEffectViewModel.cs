/*
 * Describes the oil paint filter as a plugin, with fixed keys, a localized name and info from
 * FilterInfoResources, and OilPaintEffectTip as its tip, reported by full type name.
 */
using System;

namespace FilterStudio.ViewModels
{
    public class OilPaintEffectViewModel : PluginViewModel
    {
        #region コンストラクタ
        public OilPaintEffectViewModel() : base() { }
        #endregion

        #region フィルタークラス名
        public override String UniqueName
        {
            get
            {
                return "Basic.OilPaintEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "OilPaintEffect";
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
                return "OilPaintEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // Taken from typeof, so it stays correct if OilPaintEffectTip is renamed or moved.
                return typeof(OilPaintEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.OilPaintEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.OilPaintEffectName;
            }
        }
        #endregion
        public override object[] Params
        {
            get{
                // A new empty array on each read; the filter passes no parameters.
                return new object[0];
            }
        }
   }
}
