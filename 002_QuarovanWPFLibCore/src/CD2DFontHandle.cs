/*
 * Holds the font settings for a Direct2D text resource and derives vertical layout numbers from
 * the chosen face's metrics. Setting FontFace looks up a FontInfo for that face, and Height,
 * AdjustVert and AdjustHeight all read from it, falling back to neutral values when there is none.
 * Weight and Stretch start at 1 and DirectWeight at 0; SetDefaultBoldValue raises Weight to 2.
 */
using System;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CD2DFontHandle : CD2DResource
    {
        private String m_FontFace;
        private Double m_Weight;
        private Double m_Stretch;
        private int m_DirectWeight;
        private String m_FontStyle;
        private FontInfo m_FontInfo;

        unsafe static char* s_pMyClass;

        /// <summary>
        /// If any assignment threw, the finally block disposes the base resource before the
        /// exception leaves the constructor; stat only becomes true once every field is set.
        /// </summary>
        public CD2DFontHandle()
        {
            bool stat = false;
            try
            {
                m_DirectWeight = 0;
                m_Weight = 1;
                m_Stretch = 1;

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

        public void SetDefaultBoldValue()
        {
 	        m_Weight = 2;
        }

        public String FontFace
        {
            get { return m_FontFace;  }
            // A null or empty face clears m_FontInfo rather than building a Typeface, so Height
            // falls back to 1.0.
            set
            {
                m_FontFace = value;
                // The face's metrics give Height and the bearing adjustments.
                m_FontInfo = String.IsNullOrEmpty(value) ? null : FontInfoManager.GetFontInfo(new System.Windows.Media.Typeface(value));
            }
        }

        public Double Weight
        {
            get { return m_Weight;  }
            set { m_Weight = value; }
        }

        public Double Stretch
        {
            get { return m_Stretch;  }
            set { m_Stretch = value; }
        }

        public String FontStyle
        {
            get { return m_FontStyle;   }
            set { m_FontStyle = value;  }
        }

        public FontInfo Info
        {
            get { return m_FontInfo; }
        }
 
        public int DirectWeight
        {
            get { return m_DirectWeight;    }
            set { m_DirectWeight = value;   }
        }

        /// <summary>
        /// Falls back to 1.0 when no face is set.
        /// </summary>
        public Double Height
        {
            get
            {
                FontInfo info = Info;

                if (info != null)
                {
                    double theight = info.Height;

                    return theight; 
                }

                return 1.0;
            }
        }

        /// <summary>
        /// Returns TopBearing only for faces taller than 1.0; e.g. Height 1.2 with TopBearing 0.1
        /// gives 0.1, while Height 0.9 gives 0.
        /// </summary>
        public Double AdjustVert
        {
            get
            {
                if (m_FontInfo == null)
                {
                    return 0.0;
                }

                if (Height <= 1.0)
                {
                    return 0.0;
                }

                return m_FontInfo.TopBearing;
            }
        }

        /// <summary>
        /// Removes both bearings from Height: Height 1.2, TopBearing 0.1 and BottomBearing 0.05
        /// give 1.05. Faces at or under 1.0 return Height unchanged, and no FontInfo gives 1.0.
        /// </summary>
        public Double AdjustHeight
        {
            get
            {
                if (m_FontInfo == null)
                {
                    return 1.0;
                }

                if (Height <= 1.0)
                {
                    return Height;
                }

                return Height - (m_FontInfo.TopBearing + m_FontInfo.BottomBearing);
            }
        }

    }
}
