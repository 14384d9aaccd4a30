/*
 * Holds a four-cornered shape whose corners LT, LB, RT and RB each have x, y and z, and tests it
 * against 2D points and rectangles using only the x and y values. IsInPoly splits the shape along
 * the LT–RB diagonal into two triangles and checks each with IsInTriangle. IsInTriangle works from
 * the side-of-line signs that CalcPointSide returns. IsPolyInRect is a coarse overlap test on
 * corner coordinates. Normalize and Copy overwrite all twelve values, and Design3DPoint is a
 * separate holder for one point.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Quarovan.WPFLib.Common
{
    public class CD3DSquarePoly
    {
        /*****************************************************************
         * <Function>
         * <Summary>
         * コンストラクタ
         * </Summary>
         * </Function>
         *****************************************************************/
        public CD3DSquarePoly()
        {
            
        }

        /// <summary>
        /// Resets to a unit square: LT (0,0), LB (0,1), RT (1,0), RB (1,1), with every z set to 0.
        /// </summary>
        public void Normalize()
        {
            LTx = 0;
            LTy = 0;
            LBx = 0;
            LBy = 1;
            RTx = 1;
            RTy = 0;
            RBx = 1;
            RBy = 1;
            LTz = LBz = RTz = RBz = 0;
        }

        public void Copy(CD3DSquarePoly src)
        {
            // The check runs before any assignment, so a null source leaves this instance
            // unchanged.
            if (src == null)
                throw new BasicException(BasicErrorCode.NullReference, "Copy()/src", this.GetType());

            LTx = src.LTx;
            LTy = src.LTy;
            LTz = src.LTz;
            LBx = src.LBx;
            LBy = src.LBy;
            LBz = src.LBz;
            RTx = src.RTx;
            RTy = src.RTy;
            RTz = src.RTz;
            RBx = src.RBx;
            RBy = src.RBy;
            RBz = src.RBz;

        }
        /// <summary>
        /// Computes twice the signed area of the triangle (x1,y1), (x2,y2), (tx,ty) and keeps only
        /// its sign. Example: (0,0), (1,0), target (0,1) gives det = 1, so 1. A target exactly on
        /// the line gives 0, with no tolerance.
        /// </summary>
        protected int CalcPointSide(double x1, double y1, double x2, double y2, double tx, double ty)
        {
            double det = tx * (y1 - y2) + x1 * (y2 - ty) + x2 * (ty - y1);
            if (det > 0)
            {
                return 1;
            }
            else if (det < 0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The point counts as inside, edges included, when the three signs never disagree (zeros
        /// allowed). Accepting all non-positive or all non-negative makes the test work for either
        /// winding order. Expects at least three points in the array.
        /// </summary>
        protected bool IsInTriangle(Point[] triangle, Point pt)
        {
            int val1 = CalcPointSide(triangle[0].X, triangle[0].Y, triangle[1].X, triangle[1].Y, pt.X, pt.Y);
            int val2 = CalcPointSide(triangle[1].X, triangle[1].Y, triangle[2].X, triangle[2].Y, pt.X, pt.Y);
            int val3 = CalcPointSide(triangle[2].X, triangle[2].Y, triangle[0].X, triangle[0].Y, pt.X, pt.Y);
            if ((val1 <= 0) && (val2 <= 0) && (val3 <= 0))
            {
                return true;
            }
            if ((val1 >= 0) && (val2 >= 0) && (val3 >= 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The area tested is the union of the triangles LT-LB-RB and LT-RT-RB, so points on the
        /// shared diagonal or on an edge count as inside. The z values play no part.
        /// </summary>
        public bool IsInPoly(Point pt)
        {
            Point[] poly1 = new Point[] { 
                    new Point(LTx, LTy), new Point(LBx,LBy), new Point(RBx, RBy)
                        };
            Point[] poly2 = new Point[] { 
                    new Point(LTx, LTy), new Point(RTx,RTy), new Point(RBx, RBy)
                        };
            if (IsInTriangle(poly1, pt))
            {
                return true;
            }
            if (IsInTriangle(poly2, pt))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false only when all four corners lie strictly beyond the same edge of rc.
        /// Example: corner x values 10 to 20 against rc.Left 30 give false. A corner exactly on an
        /// edge is not strictly beyond it, so the result is true.
        /// </summary>
        public bool IsPolyInRect(Rect rc)
        {
            if ((LTx < rc.Left) && (LBx < rc.Left) && (RTx < rc.Left) && (RBx < rc.Left))
            {
                return false;
            }
            if ((LTx > rc.Right) && (LBx > rc.Right) && (RTx > rc.Right) && (RBx > rc.Right))
            {
                return false;
            }
            if ((LTy < rc.Top) && (LBy < rc.Top) && (RTy < rc.Top) && (RBy < rc.Top))
            {
                return false;
            }
            if ((LTy > rc.Bottom) && (LBy > rc.Bottom) && (RTy > rc.Bottom) && (RBy > rc.Bottom))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each coordinate carries ConverterAttribute naming DoubleConverter, so code that reads
        /// the attribute converts the value through that class.
        /// </summary>
        [Converter(typeof(DoubleConverter))]
        public double LTx { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double LTy { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double LTz { get; set; }

        [Converter(typeof(DoubleConverter))]
        public double LBx { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double LBy { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double LBz { get; set; }

        [Converter(typeof(DoubleConverter))]
        public double RTx { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double RTy { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double RTz { get; set; }

        [Converter(typeof(DoubleConverter))]
        public double RBx { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double RBy { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double RBz { get; set; }
    }

    /// <summary>
    /// Plain holder for three coordinates; all start at 0 and carry the same converter attribute as
    /// the shape's corners.
    /// </summary>
    public class Design3DPoint
    {
        [Converter(typeof(DoubleConverter))]
        public double PosX { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double PosY { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double PosZ { get; set; }

        public Design3DPoint()
        {
        }
    }
}
