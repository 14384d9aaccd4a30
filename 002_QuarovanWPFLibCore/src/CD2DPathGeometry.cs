/*
 * Holds the data types used when walking a Direct2D path geometry: PositionGetter carries a
 * position and a vector, ArcPathData describes an arc by its endpoints, radius, Angle and
 * direction, and CD2DPathGeometry keeps drawing state between calls. Points and sizes are stored
 * boxed as ValueType, so readers must cast back, e.g. (Point)reg.Pos.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class PositionGetter
    {
        /// <summary>
        /// Boxed Point values; the setters accept any struct, so a non-Point stored here fails only
        /// when a caller casts it back.
        /// </summary>
        private ValueType pos;
        private ValueType vect;

        public PositionGetter()
        {
            Point pos = new Point();
            this.pos = pos;
            Point vect = new Point();
            this.vect = vect;
        }

        public ValueType Pos
        {
            get { return pos; }
            set { pos = value; }
        }
        public ValueType Vect
        {
            get { return vect; }
            set { vect = value; }
        }
    }

    public class ArcPathData
    {
        private ValueType begin;
        private ValueType end;
        private ValueType radius;
        private double angle;
        private bool clockwise;
        public ArcPathData()
        {
            Point begin = new Point();
            this.begin = begin;
            Point end = new Point();
            this.end = end;
            Size radius = new Size();
            this.radius = radius;
            angle = 0;
            clockwise = true;
        }

        public ValueType Begin
        {
            get { return begin; }
            set { begin = value; }
        }

        public ValueType End
        {
            get { return end; }
            set { end = value; }
        }

        public ValueType Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        /// <summary>
        /// MarshalAs I1 makes the bool cross to native code as a single byte rather than the
        /// default four-byte BOOL.
        /// </summary>
        public bool ClockWise 
        {
            [return: MarshalAs(UnmanagedType.I1)]
            get { return clockwise; }
            [param: MarshalAs(UnmanagedType.I1)]
            set { clockwise = value; }
        }
    }

    public partial class CD2DPathGeometry : CD2DResource
    {
        bool isfill;
        bool isfirst;
        bool isclosed;
        double prevposx;
        double prevposy;
        double beginposx;
        double beginposy;

        unsafe static char* s_pMyClass;

        /// <summary>
        /// If an assignment threw, the finally block disposes the base resource before the
        /// exception escapes.
        /// </summary>
        public CD2DPathGeometry()
        {
            bool stat = false;
            try
            {
                isfill = false;
                isfirst = false;
                isclosed = false;
                prevposx = 0;
                prevposy = 0;
                beginposx = 0;
                beginposy = 0;
                stat = true;
            }
            finally
            {
                if (!stat)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Forwards to the five-argument GetPoint, with -1 in the fourth slot.
        /// </summary>
        public void GetPoint(CD2DRenderTarget rendertarget, DesignMatrix4x4 matrix, Double pos, PositionGetter reg)
        {
            GetPoint(rendertarget, matrix, pos, -1, reg );
        }
    }
}
