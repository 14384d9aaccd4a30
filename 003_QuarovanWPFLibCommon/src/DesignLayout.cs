/*
 * Static helpers fit a source aspect ratio or size into a destination rectangle or size; each
 * method works alone on its arguments and keeps no state. CordinateAspect and CordinateSize treat
 * destAspect as a factor applied to the destination's own width/height ratio. CalcDestSize uses a
 * fixed 2048 limit. SolidRandomGenerator wraps a seeded System.Random, so the same seed gives the
 * same sequence.
 */
using System;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// デザインのレイアウトを行う静的クラス
    /// </summary>
    /*****************************************************************
     * <Summary>
     * デザインのレイアウトを行う静的クラス
     * </Summary>
     *****************************************************************/
    public static class DesignLayout
    {
        public static System.Windows.Rect CordinateAspect(StretchStyle style, double srcAspect, double destAspect, System.Windows.Rect dest)
        {
            System.Windows.Rect ret;

            ret = new System.Windows.Rect();

            // Styles with Rect in their name, AspectIgnore, and any style not handled below all
            // return dest unchanged.
            ret = dest;
            if ((style == StretchStyle.PriorityWidthWithRect) || (style == StretchStyle.PriorityHeightWithRect))
            {
                return ret;
            }
            if (style == StretchStyle.AspectIgnore) { return ret; }
            // Example: dest 200x100 with destAspect 1 becomes 2.
            destAspect *= dest.Width / dest.Height;
            // Auto picks PriorityHeight when dest is relatively wider, which narrows the rect.
            // AutoFill picks the other style, which makes the result overflow dest.
            if (style == StretchStyle.Auto)
            {
                style = (destAspect > srcAspect) ? StretchStyle.PriorityHeight : StretchStyle.PriorityWidth;
            }
            else if (style == StretchStyle.AutoFill)
            {
                style = (destAspect > srcAspect) ? StretchStyle.PriorityWidth : StretchStyle.PriorityHeight;
            }
            // Trace: srcAspect 1, destAspect 2, dest 200 wide gives tmp 0.5 and val 50.
            // Inflate(-50, 0) then leaves a centred rect 100 wide.
            if (style == StretchStyle.PriorityHeight)
            {
                double tmp = srcAspect / destAspect;
                double val = ret.Right - ret.Left;
                val = ((double)val * (1.0f - tmp)) / 2.0f;
                ret.Inflate(-val, 0);
            }
            else if (style == StretchStyle.PriorityWidth)
            {
                double tmp = destAspect / srcAspect;
                double val = ret.Bottom - ret.Top;
                val = ((double)val * (1.0f - tmp)) / 2.0f;
                ret.Inflate(0, -val);
            }
            return ret;
        }

        public static System.Windows.Size CordinateSize(double srcaspect, double destaspect, System.Windows.Rect dest)
        {
            // The result is a fraction of a unit size, not pixels. Example: srcaspect 1 against
            // dest 200x100 with destaspect 1 gives Width 1, Height 0.5.
            System.Windows.Size ret = new System.Windows.Size(1.0f, 1.0f);
            destaspect *= dest.Width / dest.Height;
            if (destaspect > srcaspect)
            {
                ret.Height = srcaspect / destaspect;
            }
            else
            {
                ret.Width = destaspect / srcaspect;
            }
            return ret;
        }

        /// <summary>
        /// 存在するdest内にszSrcを出来る限り大きく出来るサイズを求める。
        /// </summary>
        /// <param name="szSrc"></param>
        /// <param name="szDest"></param>
        /// <returns></returns>
        public static System.Windows.Size CalcFitSize(System.Windows.Size szSrc, System.Windows.Size szDest)
        {
            System.Windows.Size ret = new System.Windows.Size();

            ret = szSrc;
            // Either dimension being smaller is enough: a 500x3000 source into 1000x1000 comes
            // back unchanged.
            if ((szSrc.Width < szDest.Width) || (szSrc.Height < szDest.Height)){
                return ret;     // 指定領域より小さい場合は何もしない
            }

            double aspect1, aspect2;
            aspect1 = szSrc.Width / szSrc.Height;
            aspect2 = szDest.Width / szDest.Height;
            // A relatively wider source is matched on height, so the width may exceed szDest. If
            // that width would pass the source's own width, the source size is kept.
            if (aspect1 > aspect2){
                ret.Height = szDest.Height;
                ret.Width = ret.Height * aspect1;
                if (ret.Width > szSrc.Width)
                    ret = szSrc;
            }else{
                ret.Width = szDest.Width;
                ret.Height = ret.Width / aspect1;
                if (ret.Height > szSrc.Height)
                    ret = szSrc;
            }

            // The fitted size is turned into a whole-number reduction factor of the source.
            // Example: 1000 wide fitted to 300 gives 3.33, floored to 3, so a third of the source
            // comes back.
            double subscale = szSrc.Width / ret.Width;
            subscale = Math.Floor(subscale);
            // The factor never drops below 1, so the result is never larger than the source.
            // Flooring can make it larger than szDest: 2000x2000 into 900x900 gives factor 2.22,
            // floored to 2, so 1000x1000.
            if (subscale < 1) { subscale = 1; }

            ret.Width = szSrc.Width / subscale;
            ret.Height = szSrc.Height / subscale;

            return ret;
        }

        /// <summary>
        /// Finds the largest size with the canvas's aspect ratio that fits inside src. Example: src
        /// 400x100 on a 200x100 canvas has aspect 4 against 2, giving 200x100.
        /// </summary>
        public static System.Windows.Size CalcDestSizeBySrc(System.Windows.Size src, System.Windows.Size canvas)
        {
            System.Windows.Size dest = new System.Windows.Size();

            double srcAspect = src.Width / src.Height;
            double canvasAspect = canvas.Width / canvas.Height;
            if (srcAspect > canvasAspect)
            {
                dest.Width = src.Height * canvasAspect;
                dest.Height = src.Height;
            }
            else
            {
                dest.Width = src.Width;
                dest.Height = src.Width / canvasAspect;
            }
            return dest;
        }

        /// <summary>
        /// Serves both as the size below which a request is accepted as is and as the fallback
        /// length of the longer side.
        /// </summary>
        static readonly double _defaultlimitsize = 2048;

        /// <summary>
        /// src内に納まるリクエストサイズを求める
        /// </summary>
        /// <param name="request"></param>
        /// <param name="src"></param>
        /// <returns></returns>
        public static System.Windows.Size CalcDestSize(System.Windows.Size request, System.Windows.Size src)
        {
            System.Windows.Size dest = new System.Windows.Size();

            // A request is kept when it is strictly smaller than src in both dimensions, or when
            // both sides are under 2048 even if it exceeds src. Only larger requests get rescaled.
            if ((request.Width < src.Width) && (request.Height < src.Height)){
                dest.Width = request.Width;
                dest.Height = request.Height;
            }else if((request.Width < _defaultlimitsize) && (request.Height < _defaultlimitsize)){
                dest.Width = request.Width;
                dest.Height = request.Height;
            }else{
                double reqAspect = request.Width / request.Height;
                // A src over 2048 in either dimension becomes the bound. Example: request
                // 4000x1000 in src 3000x2000 has aspect 4 against 1.5, giving 3000x750.
                if ((src.Width > _defaultlimitsize) || (src.Height > _defaultlimitsize))
                {
                    double srcAspect = src.Width / src.Height;
                    if (reqAspect > srcAspect){
                        dest.Width = src.Width;
                        dest.Height = dest.Width / reqAspect;
                    }else{
                        dest.Height = src.Height;
                        dest.Width = dest.Height * reqAspect;
                    }
                }else{
                    // Otherwise the longer side is set to 2048. Example: request 4000x1000 in src
                    // 1000x1000 gives 2048x512.
                    if (reqAspect > 1){
                        dest.Width = _defaultlimitsize;
                        dest.Height = dest.Width / reqAspect;
                    }else{
                        dest.Height = _defaultlimitsize;
                        dest.Width = dest.Height * reqAspect;
                    }
                }
            }
            return dest;
        }

        /// <summary>
        /// 値[keep]を描画要求サイズ[dest]に納まるよう再設定する関数
        /// </summary>
        /// <param name="keep"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        public static System.Windows.Size AdjustRenderingSize(System.Windows.Size keep, System.Windows.Size dest)
        {
            System.Windows.Size ret = new System.Windows.Size();
            // Grows keep, at its own aspect ratio, until it covers dest. Keep 200x100 against dest
            // 300x300 takes the first branch and gives 600x300. When dest is not larger in the
            // matched dimension, keep is returned unchanged.
            double tmp = keep.Width / keep.Height;
            double tmp2 = dest.Width / dest.Height;
            if (tmp > tmp2)
            {
                if (dest.Height > keep.Height)
                {
                    ret.Height = dest.Height;
                    ret.Width = ret.Height * tmp;
                }
                else
                {
                    ret = keep;
                }
            }
            else
            {
                if (dest.Width > keep.Width)
                {
                    ret.Width = dest.Width;
                    ret.Height = ret.Width / tmp;
                }
                else
                {
                    ret = keep;
                }
            }
            return ret;
        }
    }
    /// <summary>
    /// 疑似乱数生成クラス
    /// </summary>
    public class SolidRandomGenerator
    {
        /// <summary>
        /// With the one-argument constructor _maxvalue stays 2, so IntValue yields only 0 or 1.
        /// </summary>
        private System.Random _generator;
        private int _maxvalue = 2;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seed">乱数の種</param>
        public SolidRandomGenerator(int seed)
        {
            _generator = new System.Random(seed);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seed">乱数の種</param>
        /// <param name="maxvalule">整数値の上限（この値を含まない）</param>
        public SolidRandomGenerator(int seed, int maxvalule)
        {
            _generator = new System.Random(seed);
            _maxvalue = maxvalule;
        }

        /// <summary>
        /// Every read advances the generator, so two reads in a row differ, and the order of reads
        /// across both properties decides which numbers appear.
        /// </summary>
        public int IntValue {
            get { return _generator.Next(_maxvalue); }
        }

        public double DoubleValue {
            get {
                return _generator.NextDouble();
            }
        }

    }
}
