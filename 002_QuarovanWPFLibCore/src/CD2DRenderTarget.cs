/*
 * Carries a Direct2D render target and its Direct3D 10 texture as raw pointers, plus an aspect
 * ratio used to adjust design matrices. Both dispose paths end in Cleanup.
 */
using System.Windows;
using Quarovan.WPFLib.Common;
using System;

namespace Quarovan.WPFLibCore {
    public partial class CD2DRenderTarget : IDisposable {
        private IntPtr m_pRenderTarget; // ID2D1RenderTarget
        private IntPtr m_pTargetTexture; // ID3D10Texture2D
        private static unsafe char* s_pMyClass;
        /// <summary>
        /// Stays at 0.0 until SetAspectRatio is called.
        /// </summary>
        private double m_activeaspect;

        public CD2DRenderTarget() {
            m_pRenderTarget = IntPtr.Zero;
            m_pTargetTexture = IntPtr.Zero;
            m_activeaspect = 0.0;
        }

        private void OnDispose() {
            Cleanup();
        }

        public void SetAspectRatio(double ratio) {
            m_activeaspect = ratio;
        }

        /// <summary>
        /// Works on a copy so the caller's matrix is left untouched, then scales only X by
        /// GetAspectRatio(). For example, a factor of 1.5 widens X by half while Y and Z keep a
        /// scale of 1.0.
        /// </summary>
        public DesignMatrix4x4 AdjustMyMatrix(DesignMatrix4x4 src) {
            DesignMatrix4x4 myMatrix = new DesignMatrix4x4();
            myMatrix.Copy(src);
            MatrixCalculator.MatrixScaling(myMatrix, GetAspectRatio(), 1.0, 1.0);
            return myMatrix;
        }

        #region System.IDisposable メンバ
        public IntPtr RenderTarget { get { return m_pRenderTarget; } }
        public IntPtr TargetTexture { get { return m_pTargetTexture; } }

        protected virtual void Dispose(bool A_0) {
            if (A_0) {
                OnDispose();
            }
            else {
                Cleanup();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
