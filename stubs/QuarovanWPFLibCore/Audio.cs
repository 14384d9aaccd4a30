// Stand-in for the native Media Foundation audio half: a sound file is opened only as far as keeping its name,
// range and fades; nothing is decoded or played, and no sample reaches the callback.
using System;
using System.Runtime.InteropServices;
using Quarovan.MFCommon;

namespace Quarovan.WPFLibCore {
    public partial class CAudioContext {
        public string FileName { get; internal set; }
        public long BeginPosition { get; internal set; }
        public long EndPosition { get; internal set; }
        public long FadeInDuration { get; internal set; }
        public long FadeOutDuration { get; internal set; }

        private void Cleanup() {
            m_pAudioContext = IntPtr.Zero;
            if (m_pAudioContextBlock != IntPtr.Zero) {
                Marshal.FreeHGlobal(m_pAudioContextBlock);
            }
            m_pAudioContextBlock = IntPtr.Zero;
            m_animateCallback = null;
        }
    }

    public partial class CAudioWrapper {
        /// <summary>
        /// Opens the sound of filename from begin to end with its fades (100-nanosecond units); the context's
        /// block is as long as the range.
        /// </summary>
        public unsafe CAudioContext CreateContext(string filename, long begin, long end, long fadein, long fadeout) {
            var block = Marshal.AllocHGlobal(sizeof(CAudioPlayContextBlock));
            *(CAudioPlayContextBlock*)block = new CAudioPlayContextBlock(end - begin);
            return new CAudioContext {
                ContextBlock = block, FileName = filename, BeginPosition = begin, EndPosition = end,
                FadeInDuration = fadein, FadeOutDuration = fadeout
            };
        }

        private unsafe void Cleanup() {
            m_pAudioPlay = null;
            if (m_hWaitEvent != null) {
                Win32.CloseHandle(m_hWaitEvent);
                m_hWaitEvent = null;
            }
            if (m_hSampledEvent != null) {
                Win32.CloseHandle(m_hSampledEvent);
                m_hSampledEvent = null;
            }
        }
    }
}
