/*
 * Drives frame-by-frame sampling of a CD2DVideoHandle, and query methods return neutral values
 * while no handle exists. Each sampling call prefers the frame-animation handler, then the GJPF
 * handler, then the native CMFVideoHandler. It advances the chosen handler and packages the result
 * through SetSample. For native video with looping on, every reported wrap adds one clip duration
 * to m_LoopAdjustTime.
 */
using System;
using System.Windows;
using Quarovan.WPFLib.Common;
using Quarovan.MFCommon;

namespace Quarovan.WPFLibCore {
    public partial class CD2DVideoStreamHandler : IDisposable {
        private CD2DVideoHandle m_pVideoHandler;
        private double m_Width;
        private double m_Height;
        private bool m_bLoop;

        /// <summary>
        /// Running sum of clip durations, added each time looping native video wraps.
        /// </summary>
        private long m_LoopAdjustTime;

        /// <summary>
        /// 20,000,000 equals two seconds in 100-nanosecond units.
        /// </summary>
        private long m_SkipRate; // 2秒置きにスキップしたKeyデータを出す
        private static unsafe char* s_pMyClass;

        public CD2DVideoStreamHandler() {
            m_pVideoHandler = null;
            m_bLoop = false;
            m_LoopAdjustTime = 0L;
            m_SkipRate = 20000000L;
        }

        private void OnDispose() {
            Cleanup();
        }

        /// <summary>
        /// Disposes the owned handle but leaves the field set.
        /// </summary>
        private void Cleanup() {
            if (m_pVideoHandler != null) {
                m_pVideoHandler.Dispose();
            }
        }

        public void SetOutputSize(double sx, double sy) {
            m_Width = sx;
            m_Height = sy;
        }

        public void SetLoop(bool bLoop) {
            m_bLoop = bLoop;
        }

        /// <summary>
        /// Returns null, not an empty size, when nothing is loaded, so callers must check before
        /// unboxing.
        /// </summary>
        public ValueType GetSourceSize() {
            if (m_pVideoHandler == null)
                return null;
            return m_pVideoHandler.GetSize();
        }

        public ValueType GetOffset() {
            if (m_pVideoHandler == null)
                return null;
            return m_pVideoHandler.GetOffset();
        }

        public long GetDuration() {
            if (m_pVideoHandler == null)
                return 0L;
            return m_pVideoHandler.GetDuration();
        }

        public double GetFramerate() {
            if (m_pVideoHandler == null)
                return 0.0;
            return m_pVideoHandler.GetFramerate();
        }

        public string GetVideoFormat() {
            if (m_pVideoHandler == null)
                return "";
            return m_pVideoHandler.GetVideoFormat();
        }

        /// <summary>
        /// Treats a missing handle as image data, as well as any source whose duration is zero.
        /// </summary>
        public bool IsImageData() {
            return (m_pVideoHandler == null || m_pVideoHandler.GetDuration() == 0L);
        }

        public unsafe SamplingFrame RenderingNextSample() {
            if (m_pVideoHandler == null)
                return null;
            if (m_pVideoHandler.FrameAnimationHandler != null) {
                m_pVideoHandler.FrameAnimationHandler.SamplingNextFrame();
                return SetSample(m_pVideoHandler.FrameAnimationHandler);
            }
            if (m_pVideoHandler.GJPFHandler != null) {
                m_pVideoHandler.GJPFHandler.SamplingNextFrame();
                return SetSample(m_pVideoHandler.GJPFHandler);
            }
            if (m_pVideoHandler.VideoHandler == IntPtr.Zero)
                return null;
            CMFVideoHandler* pVideo = (CMFVideoHandler*)m_pVideoHandler.VideoHandler.ToPointer();
            // The returned flag, together with m_bLoop, decides whether one more duration is
            // added. For example, a duration of 30,000,000 reported twice leaves m_LoopAdjustTime
            // at 60,000,000.
            bool bLooped = pVideo->SamplingNextFrame();
            if (m_bLoop && bLooped) {
                m_LoopAdjustTime = pVideo->GetDuration() + m_LoopAdjustTime;
            }
            return SetSample(m_pVideoHandler.VideoHandler);
        }

        /// <summary>
        /// Forwards to RenderingVideoSampleSkip unchanged.
        /// </summary>
        public SamplingFrame RenderingVideoSampleGOP(long time) {
            return RenderingVideoSampleSkip(time);
        }

        /// <summary>
        /// Uses the same handler order as RenderingNextSample but samples the last frame, and never
        /// touches the loop adjustment.
        /// </summary>
        public unsafe SamplingFrame RenderingTailSample() {
            if (m_pVideoHandler == null)
                return null;
            if (m_pVideoHandler.FrameAnimationHandler != null) {
                m_pVideoHandler.FrameAnimationHandler.SamplingTailFrame();
                return SetSample(m_pVideoHandler.FrameAnimationHandler);
            }
            if (m_pVideoHandler.GJPFHandler != null) {
                m_pVideoHandler.GJPFHandler.SamplingTailFrame();
                return SetSample(m_pVideoHandler.GJPFHandler);
            }
            if (m_pVideoHandler.VideoHandler == IntPtr.Zero)
                return null;
            CMFVideoHandler* pVideo = (CMFVideoHandler*)m_pVideoHandler.VideoHandler.ToPointer();
            pVideo->SamplingTailFrame();
            return SetSample(m_pVideoHandler.VideoHandler);
        }

        public long GetSkipRate() {
            return m_SkipRate;
        }

        /// <summary>
        /// Both branches reach Cleanup.
        /// </summary>
        protected virtual void Dispose(bool A_0) {
            if (A_0) {
                OnDispose();
            }
            else {
                Cleanup();
            }
        }

        #region IDisposable Members
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
