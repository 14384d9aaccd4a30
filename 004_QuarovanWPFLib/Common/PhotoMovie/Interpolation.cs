/*
 * Declares the easing choices and an interpolation contract that maps a position from 0 to 1 onto
 * minimum, centre and maximum values. Also declares a converter that reads and writes colour
 * parameter text as DesignColor through ParameterText.
 */
using Quarovan.WPFLib.Converters;

namespace Quarovan.WPFLib.Common.PhotoMovie
{
    /// <summary>
    /// キーフレーム間の補間方法
    /// </summary>
    public enum EasingParamater
    {
        なし,
    }

    /// <summary>
    /// 値の補間（pos 0:min、0.5:center、1:max）
    /// </summary>
    public interface IInterpolation
    {
        object GetValue(double pos, object min, object max, object center);

        object GetValueString(double pos, string min, string max, string center);
    }

    /// <summary>
    /// 色パラメータ（"#AARRGGBB"）とDesignColorのコンバータ
    /// </summary>
    public class ColorParameterConverter : ParameterConverter
    {
        public ColorParameterConverter() : base(typeof(DesignColor))
        {
        }
    }
}
