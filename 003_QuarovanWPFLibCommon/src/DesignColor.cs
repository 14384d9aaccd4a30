/*
 * Stores a colour as four double channels, where 0 to 1 is the usable range, and converts each
 * channel to and from a byte. The getters clamp out-of-range values before scaling by 255, and the
 * setters divide by 255.0. A byte therefore survives a set followed by a get unchanged.
 */
using System;
using System.Windows.Markup;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// デザイン中に使うことが出来る色情報
    /// </summary>
    /*****************************************************************
     * <Summary>
     * デザイン中に使うことが出来る色情報
     * </Summary>
     *****************************************************************/
    public class DesignColor
    {
        /// <summary>
        /// These shared instances have public setters, so changing a channel on one of them changes
        /// it for every user of that field.
        /// </summary>
        public static readonly DesignColor Blank = new DesignColor { Alpha = 0, Red = 0, Green = 0, Blue = 0 };
        public static readonly DesignColor Black = new DesignColor { Alpha = 1, Red = 0, Green = 0, Blue = 0 };
        public static readonly DesignColor White = new DesignColor { Alpha = 1, Red = 1, Green = 1, Blue = 1 };

        /// <summary>
        /// Clamps first, so -0.2 gives 0 and 1.3 gives 255. Convert.ToByte rounds to nearest with
        /// ties to even, so 0.5 gives 127.5, which becomes 128.
        /// </summary>
        public byte GetRByteAlign()
        {
            if (Red <= 0) return 0;
            if (Red >= 1) return 255;
            return Convert.ToByte(Red * 255);
        }
        public byte GetGByteAlign()
        {
            if (Green <= 0) return 0;
            if (Green >= 1) return 255;
            return Convert.ToByte(Green * 255);
        }
        public byte GetBByteAlign()
        {
            if (Blue <= 0) return 0;
            if (Blue >= 1) return 255;
            return Convert.ToByte(Blue * 255);
        }
        public byte GetAByteAlign()
        {
            if (Alpha <= 0) return 0;
            if (Alpha >= 1) return 255;
            return Convert.ToByte(Alpha * 255);
        }

        /// <summary>
        /// Exact inverse of the getter: 128 gives about 0.502, and the getter turns that back into
        /// 128.
        /// </summary>
        public void SetRByteAlign(byte value)
        {
            Red = value / 255.0;
        }
        public void SetGByteAlign(byte value)
        {
            Green = value / 255.0;
        }
        public void SetBByteAlign(byte value)
        {
            Blue = value / 255.0;
        }
        public void SetAByteAlign(byte value)
        {
            Alpha = value / 255.0;
        }

        [Converter(typeof(DoubleConverter))]
        public double Red { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double Green { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double Blue { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double Alpha { get; set; }
    }
}
