/*
 * Describes the mono blend filter as a plugin: fixed keys for its unique name, effect name and tab
 * template resource, and a localized name and info from FilterInfoResources.
 */
using System;

namespace FilterStudio.ViewModels
{
    public class MonoBlendEffectViewModel : PluginViewModel
    {
        #region コンストラクタ
        public MonoBlendEffectViewModel()
            : base()
        {
            
        }
        #endregion

        #region フィルタークラス名
        public override String UniqueName
        {
            get
            {
                // Distinct from "Basic.MonoOverlayEffect", so the two filters keep separate
                // identifiers even though they name the same tip class.
                return "Basic.MonoBlendEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "MonoBlendEffect";
            }
        }
        #endregion
        #region TabItemControl DataTemplateのリソース名
        public override string UseResourceName
        {
            get
            {
                return "MonoBlendEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // Reports MonoOverlayEffectTip, the same tip type that MonoOverlayEffectViewModel
                // names, so both filters share one tip implementation.
                return typeof(MonoOverlayEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.MonoBlendEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.MonoBlendEffectName;
            }
        }
        #endregion
        public override object[] Params
        {
            get
            {
                // No parameters; a new empty array is returned on every read.
                return new object[0];
            }
        }
   }
}
