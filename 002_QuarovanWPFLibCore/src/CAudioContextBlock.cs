/*
 * Holds a borrowed pointer to a native CAudioPlayContextBlock plus a managed animation callback.
 * Attach swaps the pointer in and DoCallBack relays calls to the callback. The finalizer and
 * Dispose only clear the two fields and never free native memory.
 */
using System;
using Quarovan.MFCommon;

namespace Quarovan.WPFLibCore {
    public class CAudioContextBlock : IDisposable {
        private unsafe CAudioPlayContextBlock* m_pAudioContext; //CAudioPlayContextBlock
        private CAudioContext.AnimateCallback m_animateCallback;
        private static unsafe char* s_pMyClass;

        public unsafe CAudioContextBlock() {
            m_pAudioContext = null;
        }
        private unsafe void _InitMember() {
            m_pAudioContext = null;
            m_animateCallback = null;
        }

        ~CAudioContextBlock() {
            _InitMember();
        }

        /// <summary>
        /// Only forgets the pointer; the native block is not deleted here.
        /// </summary>
        protected virtual unsafe void Release() {
            m_pAudioContext = null;
        }

        public unsafe void Attach(CAudioPlayContextBlock* pAttach) {
            Release();
            m_pAudioContext = pAttach;
        }

        /// <summary>
        /// Does nothing when no callback is set.
        /// </summary>
        public void DoCallBack(int[] buf, long time, long duration) {
            if (m_animateCallback == null)
                return;
            m_animateCallback(buf, time, duration);
        }

        /// <summary>
        /// Replaces, rather than combines with, any earlier callback; passing null turns callbacks
        /// off.
        /// </summary>
        public void SetCallBack(CAudioContext.AnimateCallback add) {
            m_animateCallback = add;
        }

        public unsafe IntPtr AudioContext {
            get {
                IntPtr ret = new IntPtr(m_pAudioContext);
                return ret;
            }
        }

        /// <summary>
        /// Dereferences the pointer directly, so Attach with a non-null pointer must come first.
        /// </summary>
        public unsafe bool Active { get { return m_pAudioContext->IsActive(); } }

        #region IDisposable Members

        protected virtual unsafe void Dispose(bool A_0) {
            _InitMember();
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
