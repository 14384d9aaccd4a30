/*
 * Represents path segments as small records. Each subclass fixes a GeometryType and packs its
 * numbers into Data in a set order, and a Relative flag goes with it. A reader is expected to
 * switch on Type and then read Data by index, so the index order in each constructor is the
 * format.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// Type and Relative are set once in this constructor. Data is filled by each subclass, except
    /// CloseGeometry, which leaves it null.
    /// </summary>
    public abstract class PathGeometryParts
    {
        protected PathGeometryParts(GeometryType type, bool relative)
        {
            Type = type; Relative = relative;
        }

        /// <summary>
        /// Only the reference is protected; callers can still change the array elements in place.
        /// </summary>
        public double[] Data { get; protected set; }
        public bool Relative { get; private set; }
        public GeometryType Type { get; private set; }
    }

    public class MoveGeometry : PathGeometryParts
    {
        public MoveGeometry(double x, double y, bool relative)
            : base(GeometryType.Move, relative)
        {
            Data = new double[] { x, y };
        }
    }

    public class LineGeometry : PathGeometryParts
    {
        public LineGeometry(double x, double y, bool relative)
            : base(GeometryType.Line, relative)
        {
            Data = new double[] { x, y };
        }
    }

    /// <summary>
    /// Data holds the single value passed, in index 0.
    /// </summary>
    public class HorzLineGeometry : PathGeometryParts
    {
        public HorzLineGeometry(double y, bool relative)
            : base(GeometryType.HorzLine, relative)
        {
            Data = new double[] { y };
        }
    }

    public class VertLineGeometry : PathGeometryParts
    {
        public VertLineGeometry(double x, bool relative)
            : base(GeometryType.VertLine, relative)
        {
            Data = new double[] { x };
        }
    }

    public class CBezierGeometry : PathGeometryParts
    {
        public CBezierGeometry(double cx1, double cy1, double cx2, double cy2, double epx, double epy, bool relative)
            : base(GeometryType.CBezier, relative)
        {
            Data = new double[] { cx1, cy1, cx2, cy2, epx, epy };
        }

        /// <summary>
        /// The array constructors clone the input, so later changes to the caller's array don't
        /// reach this segment. The length isn't checked, and a null array throws on Clone.
        /// </summary>
        public CBezierGeometry(double[] data, bool relative)
            : base(GeometryType.CBezier, relative)
        {
            Data = data.Clone() as double[];
        }
    }

    public class QBezierGeometry : PathGeometryParts
    {
        public QBezierGeometry(double cx, double cy, double epx, double epy, bool relative)
            : base(GeometryType.QBezier, relative)
        {
            Data = new double[] { cx, cy, epx, epy };
        }

        public QBezierGeometry(double[] data, bool relative)
            : base(GeometryType.QBezier, relative)
        {
            Data = data.Clone() as double[];
        }
    }

    public class SBezierGeometry : PathGeometryParts
    {
        public SBezierGeometry(double cx, double cy, double epx, double epy, bool relative)
            : base(GeometryType.SBezier, relative)
        {
            Data = new double[] { cx, cy, epx, epy };
        }

        public SBezierGeometry(double[] data, bool relative)
            : base(GeometryType.SBezier, relative)
        {
            Data = data.Clone() as double[];
        }
    }

    public class TBezierGeometry : PathGeometryParts
    {
        public TBezierGeometry(double cx, double cy, double epx, double epy, bool relative)
            : base(GeometryType.TBezier, relative)
        {
            Data = new double[] { cx, cy, epx, epy };
        }

        public TBezierGeometry(double[] data, bool relative)
            : base(GeometryType.TBezier, relative)
        {
            Data = data.Clone() as double[];
        }
    }

    public class ArcGeometry : PathGeometryParts
    {
        /// <summary>
        /// Data holds five values: sx, sy, rotateangle, epx, epy. The two flags live in separate
        /// properties, not in Data.
        /// </summary>
        public ArcGeometry(double sx, double sy, double rotateangle, bool islargearc, bool sweepdirection, double epx, double epy, bool relative)
            : base(GeometryType.Arc, relative)
        {
            Data = new double[] { sx, sy, rotateangle, epx, epy };

            IsLargeArc = islargearc;
            IsSweepDirection = sweepdirection;
        }

        public bool IsLargeArc { get; private set; }
        public bool IsSweepDirection { get; private set; }
    }

    public class CloseGeometry : PathGeometryParts
    {
        /// <summary>
        /// Always created with Relative false, and Data stays null.
        /// </summary>
        public CloseGeometry() : base(GeometryType.Close, false)
        { }
    }
}
