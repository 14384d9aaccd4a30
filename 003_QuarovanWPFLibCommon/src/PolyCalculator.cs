/*
 * Moves, scales, sets and measures a four-cornered polygon whose corners LT, LB, RT and RB each
 * carry x, y and z. Offset, Scale and SetPolyRect change the given polygon in place. The two size
 * methods only read it and report edge lengths in the XY plane.
 */
using System;
using System.Linq;
using System.Windows;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// ポリゴンに関する計算式。
    /// </summary>
    public static class PolyCalculator
    {
        #region ポリゴンに関する処理
        /// <summary>
        /// 単純平行移動。
        /// </summary>
        /// <param name="poly">移動させるポリゴン</param>
        /// <param name="x">X軸方向の移動量</param>
        /// <param name="y">Y軸方向の移動量</param>
        /// <param name="z">Z軸方向の移動量</param>
        public static void Offset(CD3DSquarePoly poly, double x, double y, double z)
        {
            // All four corners get the same shift, so the shape and size are kept.
            poly.LTx += x; poly.LTy += y; poly.LTz += z;
            poly.LBx += x; poly.LBy += y; poly.LBz += z;
            poly.RTx += x; poly.RTy += y; poly.RTz += z;
            poly.RBx += x; poly.RBy += y; poly.RBz += z;
        }

        /// <summary>
        /// ポリゴンの単純拡大縮小率
        /// </summary>
        /// <param name="poly">拡大縮小するポリゴン</param>
        /// <param name="x">X軸方向の倍率</param>
        /// <param name="y">Y軸方向の倍率</param>
        /// <param name="z">Z軸方向の倍率</param>
        public static void Scale(CD3DSquarePoly poly, double x, double y, double z)
        {
            // Coordinates are multiplied about the origin, not the polygon's center. A corner at
            // (2, 0) scaled by 3 moves to (6, 0), so a polygon away from the origin also shifts.
            poly.LTx *= x; poly.LTy *= y; poly.LTz *= z;
            poly.LBx *= x; poly.LBy *= y; poly.LBz *= z;
            poly.RTx *= x; poly.RTy *= y; poly.RTz *= z;
            poly.RBx *= x; poly.RBy *= y; poly.RBz *= z;
        }

        /// <summary>
        /// ポリゴンを長方形に設定する
        /// </summary>
        /// <param name="poly">設定を行うポリゴン</param>
        /// <param name="rc">設定する長方形</param>
        public static void SetPolyRect(CD3DSquarePoly poly, Rect rc)
        {
            // Corners follow screen layout: LT = (Left, Top), RT = (Right, Top), LB = (Left,
            // Bottom), RB = (Right, Bottom), and every z is set to 0.
            poly.LTx = poly.LBx = rc.Left;
            poly.LTy = poly.RTy = rc.Top;
            poly.RTx = poly.RBx = rc.Right;
            poly.LBy = poly.RBy = rc.Bottom;
            poly.LTz = poly.LBz = poly.RTz = poly.RBz = 0d;
        }

        /// <summary>
        /// ポリゴンの２D方向に限定したサイズの取得
        /// </summary>
        public static Size CalcPolyLength2D(CD3DSquarePoly poly)
        {
            Size size = new Size(0.0, 0.0);
            double lensq, l2sq;

            // Width is the longer of the top and bottom edges, and height the longer of the left
            // and right edges, using X and Y only. For example, LT (0, 0) and RT (3, 4) give a top
            // edge of 5.
            lensq = Math.Pow(poly.LTx - poly.RTx, 2) + Math.Pow(poly.LTy - poly.RTy, 2);
            l2sq = Math.Pow(poly.LBx - poly.RBx, 2) + Math.Pow(poly.LBy - poly.RBy, 2);
            size.Width = Math.Sqrt(Math.Max(lensq, l2sq));

            lensq = Math.Pow(poly.LTx - poly.LBx, 2) + Math.Pow(poly.LTy - poly.LBy, 2);
            l2sq = Math.Pow(poly.RTx - poly.RBx, 2) + Math.Pow(poly.RTy - poly.RBy, 2);
            size.Height = Math.Sqrt(Math.Max(lensq, l2sq));
            return size;
        }


        /// <summary>
        /// ポリゴンの２D方向に限定したサイズの取得
        /// </summary>
        public static Size CalcPolyLength2D(CD3DSquarePoly poly, Size aspectbase)
        {
            // Y differences are divided by the aspect before squaring, and the height is
            // multiplied back by it. For example, aspectbase 2 x 1 and a left edge from (0, 0) to
            // (0, 4) give sqrt((4/2)^2) = 2, times 2, for a height of 4.
            double aspect = aspectbase.Width / aspectbase.Height;
            Size size = new Size(0.0, 0.0);
            double lensq, l2sq;

            lensq = Math.Pow(poly.LTx - poly.RTx, 2) + Math.Pow((poly.LTy - poly.RTy) / aspect, 2);
            l2sq = Math.Pow(poly.LBx - poly.RBx, 2) + Math.Pow((poly.LBy - poly.RBy) / aspect, 2);
            size.Width = Math.Sqrt(Math.Max(lensq, l2sq));

            lensq = Math.Pow(poly.LTx - poly.LBx, 2) + Math.Pow((poly.LTy - poly.LBy) / aspect, 2);
            l2sq = Math.Pow(poly.RTx - poly.RBx, 2) + Math.Pow((poly.RTy - poly.RBy) / aspect, 2);
            size.Height = Math.Sqrt(Math.Max(lensq, l2sq)) * aspect;
            return size;
        }
        #endregion

    }
}
