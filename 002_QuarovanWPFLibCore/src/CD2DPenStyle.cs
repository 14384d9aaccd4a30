/*
 * Bundles the stroke settings for a Direct2D pen, namely line caps, dash pattern, dash cap and
 * offset, line join and miter limit, into an object fixed at construction with read-only
 * properties.
 */
using System;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CD2DPenStyle
    {
        /// <summary>
        /// Caps and join are typed as System.Enum, so any enum type is accepted and callers must
        /// cast to the one they expect.
        /// </summary>
        private Enum _startcap;
        private Enum _endcap;
        private double[] _dasharray;
        private Enum _dashcap;
        private double _dashoffset;
        private Enum _linejoin;
        private double _miterlimit;

        public CD2DPenStyle(Enum startlinecap, Enum endlinecap,double[] dasharray, Enum dashcap, double dashoffset, Enum linejoin, double miterlimit)
        {
		    _startcap = startlinecap;
		    _endcap = endlinecap;
		    // The array is kept by reference, so later changes by the caller show through
		    // DashArray.
		    _dasharray = dasharray;
		    _dashcap = dashcap;
		    _dashoffset = dashoffset;
		    _linejoin = linejoin;
		    _miterlimit = miterlimit;
        }
	
	    public Enum StartLineCap
        {
            get	{ return _startcap; }
        }
	
	    public Enum EndLineCap
        {
            get	{ return _endcap; }
        }
	
	    public Double[] DashArray
        {
            get	{ return _dasharray; }
        }
	
	    public Enum DashCap
        {
            get	{ return _dashcap; }
        }
	
	    public Double DashOffset
        {
            get	{ return _dashoffset; }
        }
	
	    public Enum LineJoin
        {
            get	{ return _linejoin; }
        }

	    public double MiterLimit
        {
            get	{ return _miterlimit; }
        }
    }
}
