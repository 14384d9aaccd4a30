/*
 * Owns a native clock handler. The constructor obtains it through FileLibWrapper, and _InitMember
 * finalises and deletes it once, whether reached from Dispose or from the finalizer.
 */
using System;

namespace Quarovan.WPFLibCore {
    public class CClockHandler : IDisposable {
        private unsafe Quarovan.MFCommon.CClockHandler* m_pClockHandler;
        private static unsafe char* s_pMyClass;

        public unsafe CClockHandler() {
            bool bConstructed = false;
            // If @new returns null, m_pClockHandler stays null and _InitMember later skips
            // teardown.
            Quarovan.MFCommon.CClockHandler* t_pClockHandler = (Quarovan.MFCommon.CClockHandler*)FileLibWrapper.@new(44).ToPointer();
            try {
                if (t_pClockHandler != null) {
                    m_pClockHandler = FileLibWrapper._from_CClockHandler(t_pClockHandler);
                    bConstructed = true;
                    return;
                }
                else {
                    m_pClockHandler = null;
                }
                bConstructed = true;
            }
            finally {
                // True only when _from_CClockHandler threw, so the raw block is deleted and not
                // kept.
                if (!bConstructed) {
                    FileLibWrapper.delete(t_pClockHandler);
                }
            }
        }

        private unsafe void _InitMember() {
            Quarovan.MFCommon.CClockHandler* t_pClockHandler = m_pClockHandler;
            if (t_pClockHandler != null) {
                FileLibWrapper._final(t_pClockHandler);
                FileLibWrapper.delete(t_pClockHandler);
                // Nulling the field makes any later call, such as a repeated Dispose, a no-op.
                m_pClockHandler = null;
            }
        }

        ~CClockHandler() {
            _InitMember();
        }

        #region IDisposable Members

        protected virtual void Dispose(bool A_0) {
            _InitMember();
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
