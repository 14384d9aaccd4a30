/*
 * Holds one keyframe of an effect, and copies string settings onto view model properties by
 * reflection.
 */
using System.Collections;
using System.Collections.Generic;
using Quarovan.WPFLib.Common.PhotoMovie;

namespace Quarovan.WPFLib.ViewModels
{
    /// <summary>
    /// エフェクトのキーフレーム１つ分の状態
    /// </summary>
    public class EffectStateViewModel
    {
        public EffectStateViewModel()
        {
            Targets = new List<PencilViewModelBase>();
        }

        public double StateTimeRatio { get; set; }

        public EasingParamater EasingParam { get; set; }

        public IList<PencilViewModelBase> Targets { get; private set; }
    }

    public static class ViewModelHelper
    {
        /// <summary>
        /// 文字列の値を同名の公開プロパティに型を変換して設定する（ないものは無視）
        /// </summary>
        public static void SetPropHashs(object target, Hashtable attributes)
        {
            // Keys and values must be strings. Each value is parsed to the property's type, and
            // names without a public property or public setter are skipped.
            foreach (DictionaryEntry entry in attributes)
            {
                var prop = target.GetType().GetProperty((string)entry.Key);
                if (prop == null || prop.GetSetMethod() == null) continue;
                prop.SetValue(target, ParameterText.Parse(prop.PropertyType, (string)entry.Value), null);
            }
        }
    }
}
