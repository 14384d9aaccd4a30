/*
 * Exposes an ID3D10Effect pointer through EffectObject. Disposal reaches Cleanup on both the
 * disposing and finalizing paths, since OnDispose calls it too.
 */
using System;

namespace Quarovan.WPFLibCore {
    public partial class CD3D10Effect : IDisposable {
        private IntPtr m_pEffectObject; // ID3D10Effect
        private static unsafe char* s_pMyClass;

        private void OnDispose() {
            Cleanup();
        }

        #region IDisposable Members

        protected virtual void Dispose(bool A_0) {
            if (A_0) {
                OnDispose();
            }
            else {
                Cleanup();
            }
        }
        /// <summary>
        /// Returns the raw pointer without checking it.
        /// </summary>
        public IntPtr EffectObject { get { return m_pEffectObject; } }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


    }
}
