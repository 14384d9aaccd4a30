/*
 * Pairs an offset along a gradient with a DesignColor; both are fixed at construction and exposed
 * read-only, so a stop cannot change after it is made.
 */
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CD2DGradientStop
    {
        private double m_Offset;
        private DesignColor m_Color;
        public CD2DGradientStop(double offset, DesignColor color)
        {
            m_Offset = offset;
            m_Color = color;
        }

        public double Offset
        {
            get { return m_Offset; }
        }
        public DesignColor Color
        {
            get { return m_Color; }
        }
    }
}
