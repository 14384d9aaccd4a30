/*
 * Holds an animation duration either as ticks or as a fraction of the parent's length, parsed from
 * and written back to text. Also holds a plain long value for an encoder parameter.
 */
using System.Globalization;
using Quarovan.WPFLib.Common.PhotoMovie;

namespace Quarovan.WPFLib.Engine.PhotoMovie.File.Value
{
    /// <summary>
    /// アニメーションの時間（100ns単位）、または親の長さに対する割合（"25%"）
    /// </summary>
    public class AnimationTimeParameter
    {
        public AnimationTimeParameter(long value)
        {
            TimeValue = value;
        }

        public bool IsTimeRate { get; private set; }

        public long TimeValue { get; private set; }

        public double TimeRate { get; private set; }

        public static AnimationTimeParameter Parse(string text)
        {
            // Text without % goes through ParseTime, so "1000000" and "00:00:00.1" both give
            // 1,000,000 ticks.
            if (!text.EndsWith("%")) return new AnimationTimeParameter(ParameterText.ParseTime(text));
            // For example, "25%" gives TimeRate 0.25 with TimeValue 0, and ToString multiplies it
            // back to "25%".
            return new AnimationTimeParameter(0) { IsTimeRate = true, TimeRate = double.Parse(text.TrimEnd('%'), CultureInfo.InvariantCulture) / 100 };
        }

        public override string ToString()
        {
            if (IsTimeRate) return (TimeRate * 100).ToString("R", CultureInfo.InvariantCulture) + "%";
            return ParameterText.FormatTime(TimeValue);
        }
    }

    /// <summary>
    /// 動画出力の拡張パラメータ値
    /// </summary>
    public class EncodeExtendParamValue
    {
        public EncodeExtendParamValue(long value)
        {
            Value = value;
        }

        public long Value { get; private set; }
    }
}
