// Stand-in for the Media Foundation sink writer: it records what it is given and writes no file.
using System;
using System.Collections.Generic;

namespace Quarovan.WPFLibCore {
    public partial class CSinkWriterWrapper {
        private Dictionary<string, long> m_ExtendParams = new Dictionary<string, long>();

        public string OutputFile { get; private set; }
        public MovieFormat Format { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public uint InputFramerate { get; private set; }
        public uint InputDenominator { get; private set; }
        public uint Bitrate { get; private set; }
        public double QualityRate { get; private set; }
        public uint OutputFramerate { get; private set; }
        public uint OutputDenominator { get; private set; }
        public uint AudioSamplesPerSec { get; private set; }
        public uint AudioBitrate { get; private set; }
        public IDictionary<string, long> ExtendParams { get { return m_ExtendParams; } }
        public int VideoFrameCount { get; private set; }
        /// <summary>
        /// End of the latest frame or sample written, in 100-nanosecond units.
        /// </summary>
        public long WrittenTime { get; private set; }
        public bool IsFinished { get; private set; }

        public unsafe void Init(string outputFile, char* format, int sx, int sy, SinkRollImage roll) {
            Init(outputFile, default(MovieFormat), sx, sy, roll);
        }

        /// <summary>
        /// Starts a new output: the count of frames starts again from zero.
        /// </summary>
        public void Init(string outputFile, MovieFormat format, int sx, int sy, SinkRollImage roll) {
            OutputFile = outputFile;
            Format = format;
            Width = sx;
            Height = sy;
            m_RollImage = roll;
            VideoFrameCount = 0;
            WrittenTime = 0L;
            IsFinished = false;
        }

        public void SetMovieInputRate(uint framerate, uint denominator) {
            InputFramerate = framerate;
            InputDenominator = denominator;
        }

        public void SetMovieOutputRate(uint bitrate, double qualityrate, uint framerate, uint denominator) {
            Bitrate = bitrate;
            QualityRate = qualityrate;
            OutputFramerate = framerate;
            OutputDenominator = denominator;
        }

        public void SetAudioOutputRate(uint samplesPerSec, uint bitrate) {
            AudioSamplesPerSec = samplesPerSec;
            AudioBitrate = bitrate;
        }

        public void SetExtendParam(string tag, long value) {
            m_ExtendParams[tag] = value;
        }

        /// <summary>
        /// One frame of Width by Height 32-bit pixels, stride bytes a row.
        /// </summary>
        public void WriteVideoFrame(IntPtr pixels, int stride, long time, long duration) {
            VideoFrameCount++;
            WrittenTime = Math.Max(WrittenTime, time + duration);
        }

        public void WriteAudioSample(int[] buf, long time, long duration) {
            WrittenTime = Math.Max(WrittenTime, time + duration);
        }

        public void Finish() {
            IsFinished = true;
        }

        /// <summary>
        /// What was recorded stays readable after Dispose.
        /// </summary>
        private void Cleanup() {
            m_pSinkWriter = IntPtr.Zero;
        }
    }
}
