// Stand-in for the native Media Foundation classes of Quarovan.MFCommon (audio player, clock, video reader, exception); nothing is decoded or played.
using System;

namespace Quarovan.MFCommon {
    public struct CAudioPlay {
    }

    public struct CAudioPlayContextBlock {
        private long m_Duration;
        private bool m_bActive;

        public CAudioPlayContextBlock(long duration) : this() {
            m_Duration = duration;
        }

        public long GetDuration() {
            return m_Duration;
        }

        public bool IsActive() {
            return m_bActive;
        }

        public void SetActive(bool bActive) {
            m_bActive = bActive;
        }
    }

    public struct CClockHandler {
    }

    /// <summary>
    /// Reading position of a video; times are in 100-nanosecond units.
    /// </summary>
    public struct CMFVideoHandler {
        private long m_Duration;
        private double m_Framerate;
        private long m_Position;
        private bool m_bLoop;

        public CMFVideoHandler(long duration, double framerate) : this() {
            m_Duration = duration;
            m_Framerate = framerate;
        }

        public long GetDuration() {
            return m_Duration;
        }

        public double GetFramerate() {
            return m_Framerate;
        }

        public long GetPosition() {
            return m_Position;
        }

        public void SetPosition(long time) {
            m_Position = Math.Max(0L, Math.Min(time, m_Duration));
        }

        public void SetLoop(bool bLoop) {
            m_bLoop = bLoop;
        }

        /// <summary>
        /// Moves one frame on; true when the end was passed and looping started over.
        /// </summary>
        public bool SamplingNextFrame() {
            m_Position += GetFrameTime();
            if (m_Position < m_Duration) {
                return false;
            }
            if (m_bLoop && m_Duration > 0L) {
                m_Position -= m_Duration;
                return true;
            }
            m_Position = m_Duration;
            return false;
        }

        public void SamplingTailFrame() {
            m_Position = Math.Max(0L, m_Duration - GetFrameTime());
        }

        private long GetFrameTime() {
            return (m_Framerate > 0.0) ? (long)(10000000.0 / m_Framerate) : 0L;
        }
    }

    public unsafe struct CMFCommonException {
        private char* m_pAppendSpace;
        private char* m_pDllName;
        private int m_ErrorCode;

        public char* GetAppendSpace() {
            return m_pAppendSpace;
        }

        public char* GetDllName() {
            return m_pDllName;
        }

        public int GetErrorCode() {
            return m_ErrorCode;
        }
    }
}

namespace Quarovan.WPFLibCore {
    partial class CoreException {
        /// <summary>
        /// pParam is not used.
        /// </summary>
        public static unsafe void ThrowExceptionReal(CoreErrorCode code, char* append, char* targetclass, char* pParam, int hr) {
            ThrowExceptionReal(code, append, targetclass, hr);
        }
    }
}
