/*
 * Converts parameter values to and from invariant-culture text. Parse picks a conversion by target
 * type. With no type, Infer guesses one from the shape of the text. Format writes forms that Parse
 * reads back, with doubles in round-trip format. ParseTime and FormatTime handle tick counts and
 * TimeSpan text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Quarovan.WPFLib.Common.PhotoMovie
{
    /// <summary>
    /// パラメータ値と文字列（XML属性、プリセット値）の変換。カルチャは常にInvariant。
    /// 書式: bool "True"、数値 "1.5"、色 "#AARRGGBB"、Point "x,y"、double[] "a;b;c"、時間 100ns単位の整数 または "hh:mm:ss"
    /// </summary>
    public static class ParameterText
    {
        private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        public static object Parse(Type type, string text)
        {
            if (type == null || type == typeof(object)) return Infer(text);
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(DesignColor)) return ParseColor(text);
            if (type == typeof(double[])) return text.Split(';').Select(s => double.Parse(s, Culture)).ToArray();
            // Bool, numbers and other IConvertible types go through ChangeType. Any other type
            // needs a public static Parse(string).
            if (typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(text, type, Culture);
            // Point, AnimationTimeParameter, ...
            return type.GetMethod("Parse", new[] { typeof(string) }).Invoke(null, new object[] { text });
        }

        /// <summary>
        /// 型の宣言のない値の型を書式から決める
        /// </summary>
        public static object Infer(string text)
        {
            bool flag;
            double number;
            // The order of checks matters. "True" becomes a bool before the number check. "1,5" is
            // not a number under NumberStyles.Float, which has no thousands separator, so it
            // reaches the Point check and becomes Point(1, 5).
            if (bool.TryParse(text, out flag)) return flag;
            if (double.TryParse(text, NumberStyles.Float, Culture, out number)) return number;
            // Text starting with # is always treated as a colour, so non-hex text after it throws
            // instead of staying a string.
            if (text.StartsWith("#", StringComparison.Ordinal)) return ParseColor(text);
            if (text.Contains(";") && IsNumbers(text.Split(';'))) return Parse(typeof(double[]), text);
            var xy = text.Split(',');
            if (xy.Length == 2 && IsNumbers(xy)) return new Point(double.Parse(xy[0], Culture), double.Parse(xy[1], Culture));
            return text;
        }

        public static string Format(object value)
        {
            if (value == null) return null;
            var color = value as DesignColor;
            if (color != null)
            {
                // X2 per channel gives eight hex digits, alpha included, so opaque red is written
                // as #FFFF0000.
                return string.Format(Culture, "#{0:X2}{1:X2}{2:X2}{3:X2}", color.GetAByteAlign(), color.GetRByteAlign(), color.GetGByteAlign(), color.GetBByteAlign());
            }
            var array = value as double[];
            if (array != null) return string.Join(";", array.Select(d => d.ToString("R", Culture)));
            // The R format keeps enough digits that parsing the text gives back the same double.
            if (value is double) return ((double)value).ToString("R", Culture);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, Culture) : value.ToString();
        }

        public static long ParseTime(string text)
        {
            long ticks;
            if (long.TryParse(text, NumberStyles.Integer, Culture, out ticks)) return ticks;
            // A plain integer is taken as ticks. Otherwise TimeSpan text is parsed, for example
            // "00:00:01.5" gives 15,000,000 ticks.
            return TimeSpan.Parse(text, Culture).Ticks;
        }

        public static string FormatTime(long ticks)
        {
            // The constant format c writes [-][d.]hh:mm:ss[.fffffff], so 15,000,000 ticks becomes
            // "00:00:01.5000000", which ParseTime reads back.
            return TimeSpan.FromTicks(ticks).ToString("c", Culture);
        }

        private static bool IsNumbers(string[] texts)
        {
            double number;
            return texts.All(s => double.TryParse(s, NumberStyles.Float, Culture, out number));
        }

        private static DesignColor ParseColor(string text)
        {
            var argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, Culture);
            // Six hex digits (length 7 with the #) get full alpha, so "#FF0000" becomes
            // 0xFFFF0000. Eight digits keep their own alpha, so "#80FF0000" is half-transparent
            // red.
            if (text.Length == 7) argb |= 0xFF000000;
            var color = new DesignColor();
            // Each cast keeps the low byte of its shift: alpha from bits 24–31, red 16–23, green
            // 8–15, blue 0–7.
            color.SetAByteAlign((byte)(argb >> 24));
            color.SetRByteAlign((byte)(argb >> 16));
            color.SetGByteAlign((byte)(argb >> 8));
            color.SetBByteAlign((byte)argb);
            return color;
        }
    }
}
