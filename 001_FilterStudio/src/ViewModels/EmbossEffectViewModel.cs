/*
 * Describes the emboss filter as a plugin through fixed string keys, a localized name and info
 * from FilterInfoResources, and EmbossEffectTip as its tip type.
 */
using System;

namespace FilterStudio.ViewModels
{
    public class EmbossEffectViewModel : PluginViewModel
    {
        #region コンストラクタ
        public EmbossEffectViewModel() : base() { }
        #endregion

        #region フィルタークラス名
        public override String UniqueName
        {
            get
            {
                return "Basic.EmbossEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "EmbossEffect";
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
                return "EmbossEffectTabItemDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                // Taken from typeof, so it stays correct if EmbossEffectTip is renamed or moved.
                return typeof(EmbossEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.EmbossEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.EmbossEffectName;
            }
        }
        #endregion
        public override object[] Params
        {
            // A fresh empty array on each read, so no caller can alter a shared list; the filter
            // takes no parameters.
            get { return new object[0]; }
        }
   }
}
