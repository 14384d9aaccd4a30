/*
 * Holds 2x2, 3x3 and 4x4 matrices as separate MTrc properties, each carrying the double converter
 * attribute. Every class starts as the identity, and Copy takes all entries from a non-null
 * source. ToMatrix projects each class onto WPF's 2D affine Matrix, so entries outside its six
 * slots are dropped.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 行列格納クラス（２行２列）
    /// </summary>
    public class DesignMatrix2x2
    {
        /// <summary>
        /// Starts as the identity matrix.
        /// </summary>
        public DesignMatrix2x2()
        {
            MT11 = MT22 = 1;
            MT12 = MT21 = 0;
        }

        /// <summary>
        /// Throws before assigning anything, so a null source leaves this matrix unchanged.
        /// </summary>
        public void Copy(DesignMatrix2x2 src)
        {
            if (src == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Copy()/src", GetType());
            }

            MT11 = src.MT11; MT12 = src.MT12;
            MT21 = src.MT21; MT22 = src.MT22;
        }

        [Converter(typeof(DoubleConverter))]
        public double MT11 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT12 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT21 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT22 { get; set; }

        public Matrix ToMatrix()
        {
            // The offsets are zero, so the result is a linear transform with no translation.
            Matrix ret = new Matrix(MT11, MT12, MT21, MT22, 0, 0);
            return ret;
        }
    }
    /// <summary>
    /// 行列格納クラス（３行３列）
    /// </summary>
    public class DesignMatrix3x3
    {
        public DesignMatrix3x3()
        {
            // Starts as the identity matrix.
            MT11 = MT22 = MT33 = 1;
            MT12 = MT13 = MT21 = MT23 = MT31 = MT32 = 0;
        }

        public void Copy(DesignMatrix3x3 src)
        {
            if (src == null)
            {
                // Throws before assigning anything, so a null source leaves this matrix unchanged.
                throw new BasicException(BasicErrorCode.NullReference, "Copy()/src", GetType());
            }

            MT11 = src.MT11; MT12 = src.MT12; MT13 = src.MT13;
            MT21 = src.MT21; MT22 = src.MT22; MT23 = src.MT23;
            MT31 = src.MT31; MT32 = src.MT32; MT33 = src.MT33;
        }

        [Converter(typeof(DoubleConverter))]
        public double MT11 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT12 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT13 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT21 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT22 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT23 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT31 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT32 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT33 { get; set; }

        public Matrix ToMatrix()
        {
            // MT31 and MT32 become the offsets. MT13, MT23 and MT33 are not used, since WPF's
            // Matrix keeps its last column fixed at 0, 0, 1.
            Matrix ret = new Matrix(MT11, MT12, MT21, MT22, MT31, MT32);
            return ret;
        }
    }

    /// <summary>
    /// 行列格納クラス（４行４列）
    /// </summary>
    public class DesignMatrix4x4
    {
        /// <summary>
        /// This is one shared identity instance with public setters. Calling Reset or changing a
        /// property on it affects every user of Normalize.
        /// </summary>
        public static readonly DesignMatrix4x4 Normalize = new DesignMatrix4x4();
        public DesignMatrix4x4()
        {
            MT11 = MT22 = MT33 = MT44 = 1;
            MT12 = MT13 = MT14 = 0;
            MT21 = MT23 = MT24 = 0;
            MT31 = MT32 = MT34 = 0;
            MT41 = MT42 = MT43 = 0;
        }

        /// <summary>
        /// Restores the same identity values the constructor sets.
        /// </summary>
        public void Reset()
        {
            MT11 = MT22 = MT33 = MT44 = 1;
            MT12 = MT13 = MT14 = 0;
            MT21 = MT23 = MT24 = 0;
            MT31 = MT32 = MT34 = 0;
            MT41 = MT42 = MT43 = 0;
        }

        public void Copy(DesignMatrix4x4 src)
        {
            // Throws before assigning anything, so a null source leaves this matrix unchanged.
            if (src == null)
            {
                throw new BasicException(BasicErrorCode.NullReference, "Copy()/src", GetType());
            }

            MT11 = src.MT11; MT12 = src.MT12; MT13 = src.MT13; MT14 = src.MT14;
            MT21 = src.MT21; MT22 = src.MT22; MT23 = src.MT23; MT24 = src.MT24;
            MT31 = src.MT31; MT32 = src.MT32; MT33 = src.MT33; MT34 = src.MT34;
            MT41 = src.MT41; MT42 = src.MT42; MT43 = src.MT43; MT44 = src.MT44;
        }

        [Converter(typeof(DoubleConverter))]
        public double MT11 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT12 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT13 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT14 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT21 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT22 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT23 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT24 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT31 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT32 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT33 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT34 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT41 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT42 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT43 { get; set; }
        [Converter(typeof(DoubleConverter))]
        public double MT44 { get; set; }

        public Matrix ToMatrix()
        {
            // Uses the same six entries as the 3x3 version, so MT31 and MT32 are the offsets. The
            // third and fourth columns and MT41 to MT43 are ignored.
            Matrix ret = new Matrix(MT11, MT12, MT21, MT22, MT31, MT32);
            return ret;
        }

        public double[] ToArray()
        {
            // Row-major order: MTrc sits at index (r-1)*4 + (c-1), so MT23 is element 6.
            return new double[]{
              MT11, MT12, MT13, MT14,
                MT21, MT22, MT23, MT24,
                MT31, MT32, MT33, MT34,
                MT41, MT42, MT43, MT44
            };
        }
    }
}
