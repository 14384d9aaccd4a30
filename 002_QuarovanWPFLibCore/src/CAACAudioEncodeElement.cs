/*
 * Describes one audio encoding setting through read-only Channels, SamplesPerSec, BitsPerSample
 * and Bitrate, plus a settable Index that starts at 0. CAudioEncodeCollection gets its native
 * pointer holding and disposal from CD2DResource.
 */
using System;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CAudioEncodeElement
    {
        uint m_Channels;
        uint m_Samples;
        uint m_Bits;
        uint m_Bitrate;
        uint m_Index;
        unsafe static char* s_pMyClass;

        /// <summary>
        /// Only m_Index is set here; the other numeric fields keep their default of 0.
        /// </summary>
        public CAudioEncodeElement()
        {
            m_Index = 0;
        }

        public uint Channels
        { get { return m_Channels; } }

        public uint SamplesPerSec
        { get { return m_Samples; } }

        public uint BitsPerSample
        { get { return m_Bits; } }

        public uint Bitrate
        { get { return m_Bitrate; } }

        public uint Index
        { 
            get { return m_Index; }
            set { m_Index = value; }
        }
    }

    public class CAudioEncodeCollection : CD2DResource
    {
        unsafe static char* s_pMyClass;
    }
}
