/*
 * Mutable holder for an audio format's channel count, sample rate, bit depth, block alignment and
 * average byte rate. All values start at 0, and nothing derives one value from another, so callers
 * must set each field themselves.
 */
namespace Quarovan.WPFLibCore {
    public class WaveFormat {
        private uint m_Channels;
        private uint m_SamplesPerSec;
        private uint m_BitsPerSample;
        private uint m_BlockAlignment;
        private uint m_AvgBytePerSec;

        public uint Channels { get { return m_Channels; } set { m_Channels = value; } }
        public uint SamplesPerSec { get { return m_SamplesPerSec; } set { m_SamplesPerSec = value; } }
        public uint BitsPerSample { get { return m_BitsPerSample; } set { m_BitsPerSample = value; } }
        public uint BlockAlignment { get { return m_BlockAlignment; } set { m_BlockAlignment = value; } }
        public uint AvgBytePerSec { get { return m_AvgBytePerSec; } set { m_AvgBytePerSec = value; } }

        public WaveFormat() {
        }
    }
}
