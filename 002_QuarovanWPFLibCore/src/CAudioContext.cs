/*
 * Wraps native audio-play pointers for managed callers. SetActive and GetDuration forward to the
 * CAudioPlayContextBlock held in ContextBlock, and do nothing or return 0 while that pointer is
 * zero. The animation callback is only stored here, for other code to read and set.
 */
using System;
using Quarovan.MFCommon;

namespace Quarovan.WPFLibCore {
    public partial class CAudioContext : IDisposable {
        public delegate void AnimateCallback(int[] buf, long time, long duration);

        private IntPtr m_pAudioContext; // CAudioPlay
        private IntPtr m_pAudioContextBlock; // CAudioPlayContextBlock
        private AnimateCallback m_animateCallback;

        public void SetActive(bool bActive) {
            if (m_pAudioContextBlock != IntPtr.Zero) {
                unsafe {
                    CAudioPlayContextBlock* pAudioContext = (CAudioPlayContextBlock*)m_pAudioContextBlock.ToPointer();
                    pAudioContext->SetActive(bActive);
                }
            }
        }
        /// <summary>
        /// Returns 0 rather than failing when no context block has been assigned.
        /// </summary>
        public long GetDuration() {
            if (m_pAudioContextBlock == IntPtr.Zero) {
                return 0L;
            }
            unsafe {
                CAudioPlayContextBlock* pAudioContext = (CAudioPlayContextBlock*)m_pAudioContextBlock.ToPointer();
                return pAudioContext->GetDuration();
            }
        }
        public IntPtr Context { get { return m_pAudioContext; } }
        public IntPtr ContextBlock {
            get { return m_pAudioContextBlock; }
            // Any value is stored as is; nothing here frees the pointer it replaces.
            set { m_pAudioContextBlock = value; }
        }
        public AnimateCallback AnimateCallBack {
            get { return m_animateCallback; }
            set { m_animateCallback = value; }
        }

        #region IDisposable Members

        /// <summary>
        /// The disposing and finalizing paths both go to Cleanup; the flag is never checked.
        /// </summary>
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
