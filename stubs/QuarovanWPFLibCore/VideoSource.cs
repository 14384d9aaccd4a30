// Stand-in for the native video sources (Media Foundation reader, image decoder, frame animation and GJPF readers): sources are recognised by their first bytes, no frame is decoded.
using System;
using System.IO;
using System.Windows;
using Quarovan.MFCommon;

namespace Quarovan.WPFLibCore {
    public partial class CD2DVideoHandle {
        private string m_strVideoFormat;

        /// <summary>
        /// Accepts PNG, GIF, BMP and JPEG data and reads the picture size from its header.
        /// </summary>
        private unsafe bool TryAttachImage(byte[] bitdata) {
            tagSIZE size;
            if (!ReadImageSize(bitdata, &size)) {
                return false;
            }
            Cleanup();
            tagSIZE* pImage = (tagSIZE*)FileLibWrapper.@new(sizeof(tagSIZE)).ToPointer();
            *pImage = size;
            m_pImageHandler = new IntPtr(pImage);
            m_Width = size.cx;
            m_Height = size.cy;
            return true;
        }

        private bool CacheTryAttachImage(byte[] bitdata) {
            return TryAttachImage(bitdata);
        }

        /// <summary>
        /// Accepts MP4 (ISO media), AVI, WMV/WMA (ASF) and MP3 data; size, duration and frame rate are
        /// what the AVI or MP4 headers state, else 0, as nothing is decoded.
        /// </summary>
        private unsafe bool SetVideoHandler(byte[] bitdata) {
            string format = ReadVideoFormat(bitdata);
            if (format == null) {
                return false;
            }
            Cleanup();
            long duration = 0L;
            double framerate = 0.0;
            if (format == "AVI") {
                ReadAviHeader(bitdata, ref duration, ref framerate);
            }
            else if (format == "MP4") {
                ReadMp4Header(bitdata, ref duration, ref framerate);
            }
            CMFVideoHandler* pVideo = (CMFVideoHandler*)FileLibWrapper.@new(sizeof(CMFVideoHandler)).ToPointer();
            *pVideo = new CMFVideoHandler(duration, framerate);
            pVideo->SetLoop(m_bLoop);
            m_pVideoHandler = new IntPtr(pVideo);
            m_strVideoFormat = format;
            return true;
        }

        private unsafe void Cleanup() {
            if (m_pVideoHandler != IntPtr.Zero) {
                FileLibWrapper.delete(m_pVideoHandler.ToPointer());
                m_pVideoHandler = IntPtr.Zero;
            }
            if (m_pImageHandler != IntPtr.Zero) {
                FileLibWrapper.delete(m_pImageHandler.ToPointer());
                m_pImageHandler = IntPtr.Zero;
            }
            m_strVideoFormat = null;
            m_Width = 0.0;
            m_Height = 0.0;
        }

        public unsafe long GetDuration() {
            if (m_pVideoHandler == IntPtr.Zero) {
                return 0L;
            }
            return ((CMFVideoHandler*)m_pVideoHandler.ToPointer())->GetDuration();
        }

        public unsafe double GetFramerate() {
            if (m_pVideoHandler == IntPtr.Zero) {
                return 0.0;
            }
            return ((CMFVideoHandler*)m_pVideoHandler.ToPointer())->GetFramerate();
        }

        public ValueType GetSize() {
            return new Size(m_Width, m_Height);
        }

        public ValueType GetOffset() {
            return new Point();
        }

        public string GetVideoFormat() {
            return m_strVideoFormat ?? String.Empty;
        }

        private static string ReadVideoFormat(byte[] d) {
            if (d.Length >= 12 && d[4] == 'f' && d[5] == 't' && d[6] == 'y' && d[7] == 'p') {
                return "MP4";
            }
            if (d.Length >= 12 && d[0] == 'R' && d[1] == 'I' && d[2] == 'F' && d[3] == 'F' && d[8] == 'A' && d[9] == 'V' && d[10] == 'I') {
                return "AVI";
            }
            if (d.Length >= 16 && d[0] == 0x30 && d[1] == 0x26 && d[2] == 0xB2 && d[3] == 0x75 && d[4] == 0x8E && d[5] == 0x66 && d[6] == 0xCF && d[7] == 0x11) {
                return "WMV";
            }
            if (d.Length >= 4 && ((d[0] == 'I' && d[1] == 'D' && d[2] == '3') || (d[0] == 0xFF && (d[1] & 0xE0) == 0xE0))) {
                return "MP3";
            }
            return null;
        }

        /// <summary>
        /// RIFF chunks down to the 'avih' main header: microseconds per frame, total frames, width, height.
        /// </summary>
        private void ReadAviHeader(byte[] d, ref long duration, ref double framerate) {
            for (long i = 12; i + 8 <= d.Length; i += IsFourCC(d, i, "LIST") ? 12 : 8 + ((BitConverter.ToUInt32(d, (int)i + 4) + 1L) & ~1L)) {
                if (IsFourCC(d, i, "avih") && i + 48 <= d.Length) {
                    uint frametime = BitConverter.ToUInt32(d, (int)i + 8);
                    duration = frametime * (long)BitConverter.ToUInt32(d, (int)i + 24) * 10L;
                    framerate = (frametime > 0) ? 1000000.0 / frametime : 0.0;
                    m_Width = BitConverter.ToInt32(d, (int)i + 40);
                    m_Height = BitConverter.ToInt32(d, (int)i + 44);
                    return;
                }
            }
        }

        /// <summary>
        /// 'moov'/'mvhd' gives the duration; the first track with a size in its 'tkhd' (16.16 fixed) gives the
        /// size, and the frame rate from its 'mdhd' timescale and 'stts' sample counts and deltas.
        /// </summary>
        private void ReadMp4Header(byte[] d, ref long duration, ref double framerate) {
            int moovEnd, trakEnd, mdiaEnd, end;
            int moov = FindBox(d, 0, d.Length, "moov", out moovEnd);
            long length, timescale = ReadMediaHeader(d, FindBox(d, moov, moovEnd, "mvhd", out end), out length);
            duration = (timescale > 0) ? (long)(length * 10000000.0 / timescale) : 0L;
            for (int trak = moov; (trak = FindBox(d, trak, moovEnd, "trak", out trakEnd)) >= 0; trak = trakEnd) {
                int tkhd = FindBox(d, trak, trakEnd, "tkhd", out end);
                int at = (tkhd >= 0 && d[tkhd] == 1) ? 88 : 76;
                if (tkhd < 0 || ReadBE(d, tkhd + at, 4) == 0) {
                    continue;
                }
                m_Width = ReadBE(d, tkhd + at, 4) / 65536.0;
                m_Height = ReadBE(d, tkhd + at + 4, 4) / 65536.0;
                int mdia = FindBox(d, trak, trakEnd, "mdia", out mdiaEnd);
                timescale = ReadMediaHeader(d, FindBox(d, mdia, mdiaEnd, "mdhd", out end), out length);
                int stts = FindBox(d, FindBox(d, FindBox(d, mdia, mdiaEnd, "minf", out end), end, "stbl", out end), end, "stts", out end);
                long samples = 0L, ticks = 0L;
                for (int i = stts + 8; stts >= 0 && i + 8 <= end; i += 8) {
                    samples += ReadBE(d, i, 4);
                    ticks += ReadBE(d, i, 4) * ReadBE(d, i + 4, 4);
                }
                framerate = (ticks > 0) ? timescale * (double)samples / ticks : 0.0;
                return;
            }
        }

        /// <summary>
        /// Timescale of an 'mvhd' or 'mdhd' box (version 0 or 1) and its duration in that scale; 0 without the box.
        /// </summary>
        private static long ReadMediaHeader(byte[] d, int box, out long length) {
            int v = (box >= 0 && d[box] == 1) ? 8 : 0;
            length = (box >= 0) ? ReadBE(d, box + 16 + v, 4 + v / 2) : 0L;
            return (box >= 0) ? ReadBE(d, box + 12 + v, 4) : 0L;
        }

        /// <summary>
        /// Content offset of the first ISO box of the type between start and end, or -1; boxEnd is where it ends.
        /// </summary>
        private static int FindBox(byte[] d, int start, int end, string type, out int boxEnd) {
            boxEnd = end;
            while (start >= 0 && start + 8 <= end) {
                long size = ReadBE(d, start, 4);
                int head = (size == 1) ? 16 : 8;
                size = (size == 1) ? ReadBE(d, start + 8, 8) : (size == 0) ? end - start : size;
                if (size < head) {
                    break;
                }
                boxEnd = (size > end - start) ? end : start + (int)size;
                if (IsFourCC(d, start + 4, type)) {
                    return start + head;
                }
                start = boxEnd;
            }
            return -1;
        }

        private static long ReadBE(byte[] d, int i, int n) {
            long value = 0L;
            for (int k = 0; k < n && i >= 0 && i + n <= d.Length; k++) {
                value = (value << 8) | d[i + k];
            }
            return value;
        }

        private static bool IsFourCC(byte[] d, long i, string type) {
            return i >= 0 && i + 4 <= d.Length && d[i] == type[0] && d[i + 1] == type[1] && d[i + 2] == type[2] && d[i + 3] == type[3];
        }

        private static unsafe bool ReadImageSize(byte[] d, tagSIZE* size) {
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') {
                size->cx = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                size->cy = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F' && d[3] == '8') {
                size->cx = d[6] | (d[7] << 8);
                size->cy = d[8] | (d[9] << 8);
                return true;
            }
            if (d.Length >= 26 && d[0] == 'B' && d[1] == 'M') {
                size->cx = BitConverter.ToInt32(d, 18);
                size->cy = Math.Abs(BitConverter.ToInt32(d, 22));
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8) {
                // Segments up to the first start-of-frame marker (SOF0 to SOF15 but DHT, JPG and DAC).
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF) {
                    int marker = d[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
                        size->cy = (d[i + 5] << 8) | d[i + 6];
                        size->cx = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + ((d[i + 2] << 8) | d[i + 3]);
                }
            }
            return false;
        }
    }

    public partial class CD2DVideoStreamHandler {
        /// <summary>
        /// Skipped key data come every m_SkipRate, so a video goes back to the last multiple of it.
        /// </summary>
        private unsafe SamplingFrame RenderingVideoSampleSkip(long time) {
            if (m_pVideoHandler == null)
                return null;
            if (m_pVideoHandler.FrameAnimationHandler != null)
                return SetSample(m_pVideoHandler.FrameAnimationHandler);
            if (m_pVideoHandler.GJPFHandler != null)
                return SetSample(m_pVideoHandler.GJPFHandler);
            if (m_pVideoHandler.VideoHandler == IntPtr.Zero)
                return null;
            CMFVideoHandler* pVideo = (CMFVideoHandler*)m_pVideoHandler.VideoHandler.ToPointer();
            pVideo->SetPosition(time - time % m_SkipRate);
            return SetSample(m_pVideoHandler.VideoHandler);
        }

        private unsafe SamplingFrame SetSample(CFrameAnimationHandler handler) {
            tagSIZE size;
            handler.GetSize(&size);
            return new SamplingFrame(size.cx, size.cy, handler.IsTrimmed(), handler.GetSampleTime());
        }

        private unsafe SamplingFrame SetSample(CGJPFHandler handler) {
            tagSIZE size;
            handler.GetSize(&size);
            return new SamplingFrame(size.cx, size.cy, false, handler.GetSampleTime());
        }

        private unsafe SamplingFrame SetSample(IntPtr videoHandler) {
            Size size = (Size)m_pVideoHandler.GetSize();
            CMFVideoHandler* pVideo = (CMFVideoHandler*)videoHandler.ToPointer();
            return new SamplingFrame((int)size.Width, (int)size.Height, false, pVideo->GetPosition() + m_LoopAdjustTime);
        }
    }

    public partial class SamplingFrame {
        internal SamplingFrame(int sx, int sy, bool bTrimming, long time) : this() {
            m_szImage = new Size(sx, sy);
            m_srcWidth = sx;
            m_srcHeight = sy;
            m_bTrimming = bTrimming;
            m_SamplingTime = time;
        }

        /// <summary>
        /// Made on first use, of the source size; null for an empty frame.
        /// </summary>
        private DesignTexture GetTexture() {
            if (m_Texture == null && m_srcWidth > 0 && m_srcHeight > 0) {
                m_Texture = new DesignTexture();
                m_Texture.CreateTexture(D3DTextureType.D3D10Texture2D, m_srcWidth, m_srcHeight);
            }
            return m_Texture;
        }

        private void Cleanup() {
            if (m_Texture != null) {
                m_Texture.Dispose();
                m_Texture = null;
            }
            if (m_SamplingData != null) {
                m_SamplingData.Dispose();
                m_SamplingData = null;
            }
            m_ImageData = IntPtr.Zero;
        }
    }

    public partial class CFrameAnimationHandler {
        /// <summary>
        /// The frame table is read by the native half; the stand-in loads none.
        /// </summary>
        protected virtual bool AttachXML(TextReader tr, string basedir) {
            return false;
        }

        virtual public void SamplingNextFrame() {
        }
    }

    public partial class CGJPFHandler {
        /// <summary>
        /// The GJPF header is read by the native half; the stand-in accepts no file.
        /// </summary>
        private bool SetParams() {
            return false;
        }

        unsafe protected ID3D10Texture2D* SamplingFrame(long index) {
            return null;
        }

        virtual public void SamplingNextFrame() {
        }
    }
}
