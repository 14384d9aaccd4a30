/*
 * Owns two Win32 events and lets callers block on either one with a timeout, mapping the wait
 * outcome to a WaitResult. Playback goes through the CAudioPlay pointer, and Dispose hands
 * teardown to Cleanup.
 */
using System;
using Quarovan.MFCommon;

namespace Quarovan.WPFLibCore {
    public partial class CAudioWrapper : IDisposable {
        private unsafe CAudioPlay* m_pAudioPlay; // CAudioPlay
        private unsafe void* m_hWaitEvent;
        private unsafe void* m_hSampledEvent;
        private static unsafe char* s_pMyClass;

        public unsafe CAudioWrapper() {
            m_pAudioPlay = null;
            // Both events are unnamed, auto-reset and start non-signaled, so each successful wait
            // consumes exactly one signal.
            m_hWaitEvent = Win32.CreateEvent(null, false, false, null);//CreateEvent(NULL, FALSE, FALSE, NULL);
            m_hSampledEvent = Win32.CreateEvent(null, false, false, null);//CreateEvent(NULL, FALSE, FALSE, NULL);
        }

        public unsafe WaitResult WaitEvent(uint dwTimeOut) {
            void* pHandle = m_hWaitEvent;
            // If CreateEvent failed, the handle is null and the wait is reported as
            // AudioWaitError.
            if (pHandle == null) {
                return WaitResult.AudioWaitError;
            }
            // Any result other than WAIT_OBJECT_0, including WAIT_FAILED, is reported as a
            // timeout.
            if (Win32.WaitForSingleObject(pHandle, dwTimeOut) != (uint)WAIT_EVENT.WAIT_OBJECT_0)
                return WaitResult.AudioWaitTimeOut;
            else
                return WaitResult.AudioWaitSuccess;
        }
        /// <summary>
        /// Same contract as WaitEvent, but on the sampled event.
        /// </summary>
        public unsafe WaitResult WaitSampling(uint dwTimeOut) {
            void* pHandle = m_hSampledEvent;
            if (pHandle == null) {
                return WaitResult.AudioWaitError;
            }
            if (Win32.WaitForSingleObject(pHandle, dwTimeOut) != (uint)WAIT_EVENT.WAIT_OBJECT_0)
                return WaitResult.AudioWaitTimeOut;
            else
                return WaitResult.AudioWaitSuccess;
        }

		#region IDisposable Members

		protected virtual void Dispose(bool A_0) {
            Cleanup();
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
