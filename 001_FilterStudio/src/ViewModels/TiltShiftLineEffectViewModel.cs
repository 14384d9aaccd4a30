/*
 * Describes the tilt-shift line filter as a plugin, with fixed keys, a localized name and info,
 * and TiltShiftLineEffectTip as its tip. It also overrides IsRegistration, which reads a stored
 * serial key from the current user's registry and reports true only when CompareHashKey returns a
 * positive value for it. The check runs again on every read of IsRegistration.
 */
using System;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Common;
using Microsoft.Win32;

namespace FilterStudio.ViewModels
{
    public class TiltShiftLineEffectViewModel : PluginViewModel
    {
        #region コンストラクタ
        public TiltShiftLineEffectViewModel() : base() { }
        #endregion
        #region フィルター名
        public override String UniqueName
        {
            get
            {
                return "Basic.TiltShiftLineEffect";
            }
        }
        #endregion
        #region TabItemControl名
        public override String UseEffectName
        {
            get
            {
                return "TiltShiftLineEffect";
            }
        }
        #endregion
        #region TabItemControl DataTemplateのリソース名
        public override string UseResourceName
        {
            get
            {
                // This key omits "Effect" and "TabItem", so the template resource must be declared
                // under exactly this name.
                return "TiltShiftLineDataTemplate";
            }
        }
        #endregion
        #region EffectTipクラス名
        public override string EffectTipClassName
        {
            get
            {
                return typeof(TiltShiftLineEffectTip).FullName;
            }
        }
        #endregion
        #region フィルター情報
        public override String Info
        {
            get
            {
                return Properties.FilterInfoResources.TiltShiftLineEffectInfo;
            }
        }
        #endregion
        #region フィルター名
        public override String Name
        {
            get
            {
                return Properties.FilterInfoResources.TiltShiftLineEffectName;
            }
        }
        #endregion
        #region PluginViewModel上書き
        public override object[] Params
        {
            get { return new object[0]; }
        }
        #endregion
        #region 購入状態
        private bool CheckRegist()
        {
            // Opened read-only under the current user hive, at the app key resource followed by
            // this filter's ID resource; a missing key means not registered.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.TSS_UID, false);
            if (key == null) return false;
            string strSerialKey = key.GetValue("SerialKey") as string;
            // A missing value, a non-string value (the as cast yields null) or an empty string all
            // mean not registered.
            if (string.IsNullOrEmpty(strSerialKey)) return false;
            long newHash = Quarovan.WPFLibCore.CHashChecker.CompareHashKey(Properties.Resources.TSS_Header, strSerialKey);
            // Any positive result counts as registered; zero or negative does not.
            return newHash > 0 ? true : false;
        }
        public override bool IsRegistration
        {
            get
            {
                return CheckRegist();
            }
        }
        #endregion
    }

}
