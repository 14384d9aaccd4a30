// Stand-in for the native Media Foundation audio half: no sound is played.
using System;

namespace Quarovan.WPFLibCore {
    public partial class CAudioContext {
        private void Cleanup() {
            m_pAudioContext = IntPtr.Zero;
            m_pAudioContextBlock = IntPtr.Zero;
            m_animateCallback = null;
        }
    }

    public partial class CAudioWrapper {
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
