/*
 * Helpers on WPF Thickness and Rect values: adding two thicknesses, growing a rectangle by a
 * thickness, clipping to the unit square, and expressing one rectangle relative to another. Each
 * method works on its own copy of the argument and returns the result.
 */
using System.Linq;
using System.Windows;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 厚さ、四角系の計算式
    /// </summary>
    public static class RectCalculator
    {

        #region 厚さ、四角系の演算

        private static Rect _normrect = new Rect(0, 0, 1, 1);
    
        /// <summary>
        /// 厚さを結合する
        /// </summary>
        /// <param name="t1">厚さ</param>
        /// <param name="t2">結合する厚さ</param>
        /// <returns>結合された厚さ</returns>
        public static Thickness Expand(Thickness t1, Thickness t2)
        {
            t1.Top += t2.Top;
            t1.Bottom += t2.Bottom;
            t1.Left += t2.Left;
            t1.Right += t2.Right;

            return t1;
        }

        /// <summary>
        /// 長方形に厚さを加える
        /// </summary>
        /// <param name="rc">長方形</param>
        /// <param name="t1">厚さ</param>
        /// <returns>厚さの分大きくなった長方形</returns>
        public static Rect CalcRect(Rect rc, Thickness t1)
        {
            // The rect grows outward on each side: (10, 10, 100, 50) with a thickness of 5 all
            // round becomes (5, 5, 110, 60).
            rc.X -= t1.Left;
            rc.Y -= t1.Top;
            rc.Width += t1.Left + t1.Right;
            rc.Height += t1.Top + t1.Bottom;
            return rc;
        }

        /// <summary>
        /// Rectで正規化計算を行う
        /// </summary>
        /// <param name="rc">正規化する長方形</param>
        /// <returns>(0,0)-(1,1)の範囲と重なる部分の長方形</returns>
        public static Rect NormalizeRect(Rect rc)
        {
            // Rect.Intersect leaves Rect.Empty when there is no overlap. For example, (0.5, 0.5,
            // 1, 1) becomes (0.5, 0.5, 0.5, 0.5).
            rc.Intersect(_normrect);
            return rc;
        }

        /// <summary>
        /// SourceのRectがTargetのRectにどの程度依存しているかを計算する。
        /// </summary>
        /// <param name="rcBase">基本となるRect</param>
        /// <param name="rcTarget">計算対象となるRect</param>
        /// <returns>基本となるRectに対する比率を表すRect</returns>
        public static Rect CalcRatio(Rect rcBase, Rect rcTarget)
        {
            Rect rcRetval;

            rcRetval = new Rect();

            rcRetval = rcTarget;

            // Shifting by the base's top-left corner and scaling by its reciprocal size gives the
            // target in base units. For example, base (100, 100, 200, 100) and target (150, 100,
            // 100, 50) yield (0.25, 0, 0.5, 0.5).
            rcRetval.Offset(-rcBase.Left, -rcBase.Top);
            rcRetval.Scale(1 / rcBase.Width, 1 / rcBase.Height);

            return rcRetval;
        }
        #endregion
    }
}
