/*
 * Static helpers that change DesignMatrix4x4 values in place using a row-vector layout. A point
 * (x, y, z) maps to x*row1 + y*row2 + z*row3 + row4, so MT41 to MT43 hold the translation.
 * MatrixSkewXY mixes the first two rows and so acts before the transform already held. The other
 * composing methods overwrite dest with dest times the given transform, so each new step acts
 * after the existing one. Mul, MatrixScaling, MatrixTranslation and the rotations leave the fourth
 * column alone, while MulAll and MatrixTranslationAll include it. The point transforms, the
 * inverse and the scale measures only read the matrix.
 */
using System;
using System.Windows;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 行列で使う汎用計算式
    /// </summary>
    /// <remarks>
    /// 単位行列の場合は 1,0,0.0.0 0,1,0,0 0,0,1,0 となるように
    /// 行列計算式は作られている。
    /// </remarks>
    public static class MatrixCalculator
    {
        #region 基本演算
        /// <summary>
        /// 行列同士を掛ける
        /// </summary>
        /// <param name="dest">変更される行列</param>
        /// <param name="src">変更の原因になる行列</param>
        public static void Mul(DesignMatrix4x4 dest, DesignMatrix4x4 src)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Mul()/dest", typeof(MatrixCalculator));
            }
            if (src == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Mul()/src", typeof(MatrixCalculator));
            }

            DesignMatrix4x4 cparam = new DesignMatrix4x4();
            // The copy is needed because each dest entry is written while later formulas still
            // read the old values; without it, MT12 would be built from the new MT11.
            cparam.Copy(dest);

            // Only the 3x3 part and the translation row are computed. Dest's MT14, MT24, MT34 and
            // MT44 keep their old values, and src's fourth column is not read.
            dest.MT11 = cparam.MT11 * src.MT11 + cparam.MT12 * src.MT21 + cparam.MT13 * src.MT31;
            dest.MT12 = cparam.MT11 * src.MT12 + cparam.MT12 * src.MT22 + cparam.MT13 * src.MT32;
            dest.MT13 = cparam.MT11 * src.MT13 + cparam.MT12 * src.MT23 + cparam.MT13 * src.MT33;
            dest.MT21 = cparam.MT21 * src.MT11 + cparam.MT22 * src.MT21 + cparam.MT23 * src.MT31;
            dest.MT22 = cparam.MT21 * src.MT12 + cparam.MT22 * src.MT22 + cparam.MT23 * src.MT32;
            dest.MT23 = cparam.MT21 * src.MT13 + cparam.MT22 * src.MT23 + cparam.MT23 * src.MT33;
            dest.MT31 = cparam.MT31 * src.MT11 + cparam.MT32 * src.MT21 + cparam.MT33 * src.MT31;
            dest.MT32 = cparam.MT31 * src.MT12 + cparam.MT32 * src.MT22 + cparam.MT33 * src.MT32;
            dest.MT33 = cparam.MT31 * src.MT13 + cparam.MT32 * src.MT23 + cparam.MT33 * src.MT33;
            // The new translation is the old translation run through src, plus src's own
            // translation. For example, dest moving by (5, 0, 0) times src scaling by 2 gives MT41
            // = 5*2 + 0 = 10, so the move is scaled too.
            dest.MT41 = cparam.MT41 * src.MT11 + cparam.MT42 * src.MT21 + cparam.MT43 * src.MT31 + src.MT41;
            dest.MT42 = cparam.MT41 * src.MT12 + cparam.MT42 * src.MT22 + cparam.MT43 * src.MT32 + src.MT42;
            dest.MT43 = cparam.MT41 * src.MT13 + cparam.MT42 * src.MT23 + cparam.MT43 * src.MT33 + src.MT43;
        }

        /// <summary>
        /// 行列同士を掛ける（フルパス）
        /// </summary>
        /// <param name="dest">変更される行列</param>
        /// <param name="src">変更の原因になる行列</param>
        public static void MulAll(DesignMatrix4x4 dest, DesignMatrix4x4 src)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Mul()/dest", typeof(MatrixCalculator));
            }
            if (src == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Mul()/src", typeof(MatrixCalculator));
            }

            DesignMatrix4x4 cparam = new DesignMatrix4x4();
            cparam.Copy(dest);

            // This is the full 4x4 product of dest times src over all sixteen entries, with every
            // term read from the copy of the old dest. Unlike Mul, the fourth column of both
            // matrices takes part.
            dest.MT11 = cparam.MT11 * src.MT11 + cparam.MT12 * src.MT21 + cparam.MT13 * src.MT31 + cparam.MT14 * src.MT41;
            dest.MT12 = cparam.MT11 * src.MT12 + cparam.MT12 * src.MT22 + cparam.MT13 * src.MT32 + cparam.MT14 * src.MT42;
            dest.MT13 = cparam.MT11 * src.MT13 + cparam.MT12 * src.MT23 + cparam.MT13 * src.MT33 + cparam.MT14 * src.MT43;
            dest.MT14 = cparam.MT11 * src.MT14 + cparam.MT12 * src.MT24 + cparam.MT13 * src.MT34 + cparam.MT14 * src.MT44;
            dest.MT21 = cparam.MT21 * src.MT11 + cparam.MT22 * src.MT21 + cparam.MT23 * src.MT31 + cparam.MT24 * src.MT41;
            dest.MT22 = cparam.MT21 * src.MT12 + cparam.MT22 * src.MT22 + cparam.MT23 * src.MT32 + cparam.MT24 * src.MT42;
            dest.MT23 = cparam.MT21 * src.MT13 + cparam.MT22 * src.MT23 + cparam.MT23 * src.MT33 + cparam.MT24 * src.MT43;
            dest.MT24 = cparam.MT21 * src.MT14 + cparam.MT22 * src.MT24 + cparam.MT23 * src.MT34 + cparam.MT24 * src.MT44;
            dest.MT31 = cparam.MT31 * src.MT11 + cparam.MT32 * src.MT21 + cparam.MT33 * src.MT31 + cparam.MT34 * src.MT41;
            dest.MT32 = cparam.MT31 * src.MT12 + cparam.MT32 * src.MT22 + cparam.MT33 * src.MT32 + cparam.MT34 * src.MT42;
            dest.MT33 = cparam.MT31 * src.MT13 + cparam.MT32 * src.MT23 + cparam.MT33 * src.MT33 + cparam.MT34 * src.MT43;
            dest.MT34 = cparam.MT31 * src.MT14 + cparam.MT32 * src.MT24 + cparam.MT33 * src.MT34 + cparam.MT34 * src.MT44;
            dest.MT41 = cparam.MT41 * src.MT11 + cparam.MT42 * src.MT21 + cparam.MT43 * src.MT31 + cparam.MT44 * src.MT41;
            dest.MT42 = cparam.MT41 * src.MT12 + cparam.MT42 * src.MT22 + cparam.MT43 * src.MT32 + cparam.MT44 * src.MT42;
            dest.MT43 = cparam.MT41 * src.MT13 + cparam.MT42 * src.MT23 + cparam.MT43 * src.MT33 + cparam.MT44 * src.MT43;
            dest.MT44 = cparam.MT41 * src.MT14 + cparam.MT42 * src.MT24 + cparam.MT43 * src.MT34 + cparam.MT44 * src.MT44;
        }

        /// <summary>
        /// 拡大行列を求める。
        /// </summary>
        /// <param name="dest">拡大する行列</param>
        /// <param name="scaleX">横軸の拡大率</param>
        /// <param name="scaleY">縦軸の拡大率</param>
        /// <param name="scaleZ">奥行きの拡大率</param>
        public static void MatrixScaling(DesignMatrix4x4 dest, double scaleX, double scaleY, double scaleZ)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "MatrixScaling()/dest", typeof(MatrixCalculator));
            }

            // Each column is multiplied by its factor, which equals dest times a diagonal scale
            // matrix, so dest applies first and the scaling second. The translation is scaled as
            // well: MT41 = 5 with scaleX = 2 becomes 10. The fourth column is untouched.
            dest.MT11 *= scaleX;
            dest.MT12 *= scaleY;
            dest.MT13 *= scaleZ;

            dest.MT21 *= scaleX;
            dest.MT22 *= scaleY;
            dest.MT23 *= scaleZ;

            dest.MT31 *= scaleX;
            dest.MT32 *= scaleY;
            dest.MT33 *= scaleZ;

            dest.MT41 *= scaleX;
            dest.MT42 *= scaleY;
            dest.MT43 *= scaleZ;
        }

        /// <summary>
        /// 平行移動行列を求める。
        /// </summary>
        /// <param name="dest">平行移動する行列</param>
        /// <param name="transX">横軸の平行移動量</param>
        /// <param name="transY">縦軸の平行移動量</param>
        /// <param name="transZ">奥行きの平行移動量</param>
        public static void MatrixTranslation(DesignMatrix4x4 dest, double transX, double transY, double transZ)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "MatrixTranslation()/dest", typeof(MatrixCalculator));
            }

            // Adding to the translation row equals dest times a translation matrix while dest's
            // fourth column is (0, 0, 0, 1). The shift happens after the existing transform and is
            // not rotated or scaled by it.
            dest.MT41 += transX;
            dest.MT42 += transY;
            dest.MT43 += transZ;
        }

        /// <summary>
        /// 平行移動行列を求める。
        /// </summary>
        /// <param name="dest">平行移動する行列</param>
        /// <param name="transX">横軸の平行移動量</param>
        /// <param name="transY">縦軸の平行移動量</param>
        /// <param name="transZ">奥行きの平行移動量</param>
        public static void MatrixTranslationAll(DesignMatrix4x4 dest, double transX, double transY, double transZ)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "MatrixTranslation()/dest", typeof(MatrixCalculator));
            }

            // Each row gains its fourth-column value times the shift, which is the full product of
            // dest times a translation matrix. With MT14 = MT24 = MT34 = 0 and MT44 = 1, only the
            // last row changes and the result matches MatrixTranslation. With MT44 = 2, the shift
            // added to the translation row is doubled.
            dest.MT11 += dest.MT14 * transX;
            dest.MT12 += dest.MT14 * transY;
            dest.MT13 += dest.MT14 * transZ;

            dest.MT21 += dest.MT24 * transX;
            dest.MT22 += dest.MT24 * transY;
            dest.MT23 += dest.MT24 * transZ;

            dest.MT31 += dest.MT34 * transX;
            dest.MT32 += dest.MT34 * transY;
            dest.MT33 += dest.MT34 * transZ;

            dest.MT41 += dest.MT44 * transX;
            dest.MT42 += dest.MT44 * transY;
            dest.MT43 += dest.MT44 * transZ;
        }

        /// <summary>
        /// X軸まわりの回転行列
        /// </summary>
        /// <param name="dest">回転する行列</param>
        /// <param name="rad">回転角度</param>
        public static void MatrixRotationX(DesignMatrix4x4 dest, double rad)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "MatrixRotationX()/dest", typeof(MatrixCalculator));
            }
            // Angles are in radians, as Math.Sin and Math.Cos take them.
            double si = Math.Sin(rad);
            double co = Math.Cos(rad);

            DesignMatrix4x4 cparam = new DesignMatrix4x4();
            cparam.Copy(dest);

            // Columns 2 and 3 are rotated in every row, the translation row included, so dest
            // applies first and the turn about X follows. On an identity matrix with rad = pi/2,
            // the point (0, 1, 0) goes to (0, 0, 1).
            dest.MT12 = cparam.MT12 * co + cparam.MT13 * (-si);
            dest.MT13 = cparam.MT12 * si + cparam.MT13 * co;

            dest.MT22 = cparam.MT22 * co + cparam.MT23 * (-si);
            dest.MT23 = cparam.MT22 * si + cparam.MT23 * co;

            dest.MT32 = cparam.MT32 * co + cparam.MT33 * (-si);
            dest.MT33 = cparam.MT32 * si + cparam.MT33 * co;

            dest.MT42 = cparam.MT42 * co + cparam.MT43 * (-si);
            dest.MT43 = cparam.MT42 * si + cparam.MT43 * co;
        }

        /// <summary>
        /// Y軸まわりの回転行列
        /// </summary>
        /// <param name="dest">回転する行列</param>
        /// <param name="rad">回転角度</param>
        public static void MatrixRotationY(DesignMatrix4x4 dest, double rad)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "MatrixRotationY()/dest", typeof(MatrixCalculator));
            }

            double si = Math.Sin(rad);
            double co = Math.Cos(rad);

            DesignMatrix4x4 cparam = new DesignMatrix4x4();
            cparam.Copy(dest);

            // Columns 1 and 3 are mixed, with the minus sign on the second formula, so on an
            // identity matrix with rad = pi/2 the point (1, 0, 0) goes to (0, 0, -1). The
            // translation row turns as well.
            dest.MT11 = cparam.MT11 * co + cparam.MT13 * si;
            dest.MT13 = cparam.MT11 * (-si) + cparam.MT13 * co;

            dest.MT21 = cparam.MT21 * co + cparam.MT23 * si;
            dest.MT23 = cparam.MT21 * (-si) + cparam.MT23 * co;

            dest.MT31 = cparam.MT31 * co + cparam.MT33 * si;
            dest.MT33 = cparam.MT31 * (-si) + cparam.MT33 * co;

            dest.MT41 = cparam.MT41 * co + cparam.MT43 * si;
            dest.MT43 = cparam.MT41 * (-si) + cparam.MT43 * co;
        }

        /// <summary>
        /// Z軸まわりの回転行列
        /// </summary>
        /// <param name="dest">回転する行列</param>
        /// <param name="rad">回転角度</param>
        public static void MatrixRotationZ(DesignMatrix4x4 dest, double rad)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "MatrixRotationZ()/dest", typeof(MatrixCalculator));
            }

            double si = Math.Sin(rad);
            double co = Math.Cos(rad);

            DesignMatrix4x4 cparam = new DesignMatrix4x4();
            cparam.Copy(dest);

            // Columns 1 and 2 are rotated. On an identity matrix with rad = pi/2, the point (1, 0)
            // goes to (0, 1) and (0, 1) goes to (-1, 0). Column 3 and the fourth column stay as
            // they were.
            dest.MT11 = cparam.MT11 * co + cparam.MT12 * (-si);
            dest.MT12 = cparam.MT11 * si + cparam.MT12 * co;

            dest.MT21 = cparam.MT21 * co + cparam.MT22 * (-si);
            dest.MT22 = cparam.MT21 * si + cparam.MT22 * co;

            dest.MT31 = cparam.MT31 * co + cparam.MT32 * (-si);
            dest.MT32 = cparam.MT31 * si + cparam.MT32 * co;

            dest.MT41 = cparam.MT41 * co + cparam.MT42 * (-si);
            dest.MT42 = cparam.MT41 * si + cparam.MT42 * co;
        }

        /// <summary>
        /// XY軸まわりの傾斜行列（ビットマップスキュー向き）
        /// </summary>
        /// <param name="dest">変化させる行列</param>
        /// <param name="skewX">X軸方向の倍率</param>
        /// <param name="skewY">Y軸方向の倍率</param>
        public static void MatrixSkewXY(DesignMatrix4x4 dest, double skewX, double skewY)
        {
            DesignMatrix4x4 cparam = new DesignMatrix4x4();
            cparam.Copy(dest);

            // Rows 1 and 2 are mixed rather than columns, which is the skew matrix times dest, so
            // the skew acts on the point before the existing transform. On an identity matrix a
            // point (x, y) becomes (x + y*skewX, y + x*skewY); with skewX = 0.5, the point (0, 2)
            // goes to (1, 2). Rows 3 and 4 and columns 3 and 4 are left unchanged.
            dest.MT11 = cparam.MT11 + cparam.MT21 * skewY;
            dest.MT12 = cparam.MT12 + cparam.MT22 * skewY;

            dest.MT21 = cparam.MT11 * skewX + cparam.MT21;
            dest.MT22 = cparam.MT12 * skewX + cparam.MT22;
        }

        /// <summary>
        /// 点に行列を掛ける(2D情報のみの完全行列専用）
        /// </summary>
        /// <param name="dest">変換する点</param>
        /// <param name="matrix">変換に使う行列</param>
        /// <returns>変換された点</returns>
        public static Point Mul(Point dest, DesignMatrix4x4 matrix)
        {
            if (matrix == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Mul()/matrix", typeof(MatrixCalculator));
            }

            // Point is a value type, so dest is a copy, and the caller sees the result only
            // through the return value. Z and the fourth column are ignored, so the matrix is read
            // as a 2D affine transform.
            double px = dest.X;
            double py = dest.Y;

            // For example, with MT11 = MT22 = 2, MT41 = 4 and the other 2D entries 0, the point
            // (1, 1) becomes (6, 2).
            dest.X = px * matrix.MT11 + py * matrix.MT21 + matrix.MT41;
            dest.Y = px * matrix.MT12 + py * matrix.MT22 + matrix.MT42;

            return dest;
        }

        /// <summary>
        /// 点に行列を掛ける(3D情報を含む行列は本関数を使用）
        /// </summary>
        /// <param name="dest">変換する点</param>
        /// <param name="matrix">変換に使う行列</param>
        public static void Mul(Design3DPoint dest, DesignMatrix4x4 matrix)
        {
            if (dest == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Mul()/dest", typeof(MatrixCalculator));
            }
            if (matrix == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Mul()/matrix", typeof(MatrixCalculator));
            }

            // The coordinates are saved first because PosX is overwritten before PosY and PosZ are
            // computed. The point itself is updated and nothing is returned. The fourth column is
            // not used, so no perspective divide takes place.
            double px = dest.PosX;
            double py = dest.PosY;
            double pz = dest.PosZ;

            dest.PosX = px * matrix.MT11 + py * matrix.MT21 + pz * matrix.MT31 + matrix.MT41;
            dest.PosY = px * matrix.MT12 + py * matrix.MT22 + pz * matrix.MT32 + matrix.MT42;
            dest.PosZ = px * matrix.MT13 + py * matrix.MT23 + pz * matrix.MT33 + matrix.MT43;
        }

        /// <summary>
        /// 行列の逆算を求める
        /// </summary>
        /// <param name="src">左行列</param>
        /// <remarks>入力は２D専用</remarks>
        public static DesignMatrix4x4 RevTo2DMatrix(DesignMatrix4x4 src)
        {
            DesignMatrix4x4 dest = new DesignMatrix4x4();

            // dis is the determinant of the 2x2 linear part. The inverse is the adjugate divided
            // by dis, and the new translation is minus the old translation run through that
            // inverse. For example, scale 2 with a move of (4, 0) gives dis = 4, MT11 = MT22 = 0.5
            // and MT41 = (0 - 8) / 4 = -2, which sends (4, 0) back to (0, 0).
            double dis = src.MT11 * src.MT22 - src.MT21 * src.MT12;
            // When dis is exactly zero there is no inverse, and the new matrix comes back as its
            // constructor left it. The third row and the fourth column are never set here in
            // either case.
            if (dis != 0.0)
            {
                dest.MT11 = src.MT22 / dis;
                dest.MT12 = -(src.MT12 / dis);
                dest.MT21 = -(src.MT21 / dis);
                dest.MT22 = src.MT11 / dis;
                dest.MT41 = (src.MT21 * src.MT42 - src.MT22 * src.MT41) / dis;
                dest.MT42 = (src.MT12 * src.MT41 - src.MT11 * src.MT42) / dis;
            }
            return dest;
        }

        /// <summary>
        /// ベクトルの垂直方向のスケーリング
        /// Skewが複数の場合は正確ではない。
        /// さらに単位行列の倍率にも依存しており正確とはいいがたい。
        /// </summary>
        /// <param name="mat">対象の行列</param>
        /// <returns>倍率</returns>
        public static double CalcScaleVert(DesignMatrix4x4 mat)
        {
            // Both points go through the same matrix, so the translation cancels in the
            // difference, and the result is the length of (MT21, MT22). For example, (3, 4) gives
            // 5.
            Point bases = new Point(0, 0);
            Point target = new Point(0, 1);

            bases = Mul(bases, mat);
            target = Mul(target, mat);

            target.X -= bases.X;
            target.Y -= bases.Y;

            return Math.Sqrt(target.X * target.X + target.Y * target.Y);
        }

        /// <summary>
        /// ベクトルの水平方向のスケーリング
        /// Skewが複数の場合は正確ではない。
        /// さらに単位行列の倍率にも依存しており正確とはいいがたい。
        /// </summary>
        /// <param name="mat">対象の行列</param>
        /// <returns>倍率</returns>
        public static double CalcScaleHorz(DesignMatrix4x4 mat)
        {
            // This is the same measure for the first row, the length of (MT11, MT12). For example,
            // (3, 4) gives 5, and a pure rotation gives 1.
            Point bases = new Point(0, 0);
            Point target = new Point(1, 0);

            bases = Mul(bases, mat);
            target = Mul(target, mat);

            target.X -= bases.X;
            target.Y -= bases.Y;

            return Math.Sqrt(target.X * target.X + target.Y * target.Y);
        }
        #endregion
    }
}
