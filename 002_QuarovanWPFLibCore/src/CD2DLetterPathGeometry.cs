/*
 * Stores per-letter layout numbers for a Direct2D path geometry as plain get/set properties, with
 * no checks and no derived values. The first six fields have counterparts in the next seven, most
 * of which carry a Vert prefix, and each value is handed back exactly as it was stored. Native
 * resource holding and disposal come from CD2DResource.
 */
using System;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CD2DLetterPathGeometry : CD2DResource
    {
        private double abc_a;
        private double abc_b;
        private double abc_c;
        private double topposition;
        private double baseline;
        private double fontpitch;
        private double vertabc_a;
        private double vertabc_b;
        private double vertabc_c;
        private double leftposition;
        private double vertbaseline;
        private double horzpitch;
        private double verttopposition;

        unsafe static char* s_pMyClass;

        /// <summary>
        /// Every field is zeroed except verttopposition, which still starts at 0 as a C# field
        /// default. If an assignment threw, the finally block disposes the base resource before the
        /// exception escapes; stat turns true only after the last assignment.
        /// </summary>
        public CD2DLetterPathGeometry()
        {
            bool stat = false;
            try
            {
                abc_c = 0;
                abc_b = 0;
                abc_a = 0;
                fontpitch = 0;
                baseline = 0;
                topposition = 0;
                vertabc_c = 0;
                vertabc_b = 0;
                vertabc_a = 0;
                horzpitch = 0;
                vertbaseline = 0;
                leftposition = 0;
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
        /// Setters accept any double, including negative or NaN values, and the getters return them
        /// unchanged.
        /// </summary>
        public Double AbcA
        {
            get { return abc_a; }
            set { abc_a = value; }
        }

        public Double AbcB
        {
            get { return abc_b; }
            set { abc_b = value; }
        }

        public Double AbcC
        {
            get { return abc_c; }
            set { abc_c = value; }
        }
	
	    public Double TopPosition
        {
            get { return topposition; }
            set { topposition = value; }
        }
	
	    public Double BaseLine
        {
            get { return baseline; }
            set { baseline = value; }
        }

	    public Double FontPitch
        {
            get	{ return fontpitch; }
            set	{ fontpitch = value; }
        }

	    public Double VertAbcA
        {
            get	{ return vertabc_a; }
            set	{ vertabc_a = value; }
        }

	    public Double VertAbcB
        {
            get	{ return vertabc_b; }
            set	{ vertabc_b = value; }
        }

	    public Double VertAbcC
        {
            get	{ return vertabc_c; }
            set	{ vertabc_c = value; }
        }

	    public Double LeftPosition
        {
            get	{ return leftposition; }
            set	{ leftposition = value; }
        }

	    public Double VertBaseLine
        {
            get	{ return vertbaseline; }
            set	{ vertbaseline = value; }
        }

	    public Double HorzPitch
        {
            get	{ return horzpitch; }
            set	{ horzpitch = value; }
        }

	    public Double VertTopPosition
        {
            get	{ return verttopposition; }
            set	{ verttopposition = value; }
        }
    }
}
