/*
 * Shrinks a Size so that its longer side fits within max while keeping the aspect ratio; a size
 * already within the limit is returned unchanged.
 */
using System.Windows;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// Sizeの計算を行うルーチン。
    /// </summary>
    public static class SizeCalculator
    {

        public static Size AdjustSize(Size sz, double max)
        {
            Size retval;

            retval = new Size();

            // 長辺を切る
            retval = sz;
            // Equal sides take the height branch. For example, 200 x 100 with max 50 gives 50 x
            // 25.
            if (retval.Width > retval.Height)
            {
                if (retval.Width > max)
                {
                    retval.Height *= max / retval.Width;
                    retval.Width = max;
                }
            }
            else
            {
                if (retval.Height > max)
                {
                    retval.Width *= max / retval.Height;
                    retval.Height = max;
                }
            }

            return retval;
        }

    }
}
