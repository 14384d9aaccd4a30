/*
 * Holds one media source and turns it into textures. The source is held as a native video or image
 * handler, or as a managed frame-animation or GJPF handler. Attach and CacheAttach choose between
 * image and video decoding for a byte buffer, and SetLoop pushes the loop flag into every handler
 * that is present. RenderingVideoTexture asks CD2DWrapper for a native texture and hands it back
 * wrapped in a DesignTexture. CD2DVideoStreamHandler reads the handlers through the public
 * properties to sample frames.
 */
using System;
using System.Windows;
using Quarovan.WPFLib.Common;
using Quarovan.MFCommon;

namespace Quarovan.WPFLibCore {
    public partial class CD2DVideoHandle : IDisposable {
        private IntPtr m_pVideoHandler; // class CMFVideoHandler
        private IntPtr m_pImageHandler; // class CImageHandler
        private IntPtr m_pRenderTexture;
        private CFrameAnimationHandler m_pFrameAnimationHandler;
        private CGJPFHandler m_pGJPFHandler;
        private string m_strFileName;
        private double m_Width;
        private double m_Height;
        private bool m_bLoop;
        private static unsafe char* s_pMyClass;
        public CD2DVideoHandle() {
            m_pVideoHandler = IntPtr.Zero;
            m_pImageHandler = IntPtr.Zero;
            m_pFrameAnimationHandler = null;
            m_pGJPFHandler = null;
            m_pRenderTexture = IntPtr.Zero;
            m_bLoop = false;
            m_strFileName = null;
        }

        private void OnDispose() {
            Cleanup();
        }

        public IntPtr VideoHandler { get { return m_pVideoHandler; } }
        public IntPtr ImageHandler { get { return m_pImageHandler; } }
        public CFrameAnimationHandler FrameAnimationHandler { get { return m_pFrameAnimationHandler; } }
        public CGJPFHandler GJPFHandler { get { return m_pGJPFHandler; } }
        public IntPtr Texture { get { return m_pRenderTexture; } }
        /// <summary>
        /// True only when an image handler has been attached.
        /// </summary>
        public bool IsImage { get { return m_pImageHandler != IntPtr.Zero; } }

        /// <summary>
        /// Tries the preferred decoder first and falls back to the other. For example, with
        /// bImagePriority true, data that TryAttachImage rejects is still offered to
        /// SetVideoHandler. Returns false only when both refuse it.
        /// </summary>
        public bool Attach(byte[] bitdata, bool bImagePriority) {
            if (bImagePriority) {
                if (TryAttachImage(bitdata)) {
                    return true;
                }
                if (SetVideoHandler(bitdata)) {
                    return true;
                }
            }
            else {
                if (SetVideoHandler(bitdata)) {
                    return true;
                }
                if (TryAttachImage(bitdata)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same order as Attach, except that images go through CacheTryAttachImage.
        /// </summary>
        public bool CacheAttach(byte[] bitdata, bool bImagePriority) {
            if (bImagePriority) {
                if (CacheTryAttachImage(bitdata)) {
                    return true;
                }
                if (SetVideoHandler(bitdata)) {
                    return true;
                }
            }
            else {
                if (SetVideoHandler(bitdata)) {
                    return true;
                }
                if (CacheTryAttachImage(bitdata)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The value is also kept in m_bLoop; handlers that are null or zero are skipped.
        /// </summary>
        public void SetLoop(bool bLoop) {
            m_bLoop = bLoop;
            if (m_pFrameAnimationHandler != null) {
                m_pFrameAnimationHandler.SetLoop(bLoop);
            }
            if (m_pGJPFHandler != null) {
                m_pGJPFHandler.SetLoop(m_bLoop);
            }
            if (m_pVideoHandler != IntPtr.Zero) {
                unsafe {
                    CMFVideoHandler* pVideo = (CMFVideoHandler*)m_pVideoHandler.ToPointer();
                    pVideo->SetLoop(m_bLoop);
                }
            }
        }

        /// <summary>
        /// Only the frame-animation handler can report trimming; every other source yields false.
        /// </summary>
        public bool IsTrimmed() {
            if (m_pFrameAnimationHandler != null) {
                return m_pFrameAnimationHandler.IsTrimmed();
            }
            return false;
        }

        public DesignTexture RenderingVideoTexture(long time, int sx, int sy, bool seekmode, bool prerendermode) {
            DesignTexture pRet = null;
            // A zero handle means no texture was produced, and null is returned.
            IntPtr pTextureHandle = CD2DWrapper.RenderingVideoTexture(this, sx, sy, time, seekmode, prerendermode);
            if (pTextureHandle == IntPtr.Zero) {
                return null;
            }
            try {
                pRet = new DesignTexture();
                pRet.Attach(D3DTextureType.D3D10Texture2D, pTextureHandle);
                DesignTexture pReplace = pRet;
                // Clearing pRet marks success, so the finally block disposes the wrapper only if
                // the constructor or Attach threw.
                pRet = null;
                return pReplace;
            }
            finally {
                if (pRet != null) {
                    pRet.Dispose();
                }
                // Once a handle has been obtained, it is released on every path. The caller owns
                // just the returned DesignTexture and must dispose it.
                CD2DWrapper.ReleaseResource(pTextureHandle);
            }
        }

        /// <summary>
        /// Same as the overload above, but without an explicit output size.
        /// </summary>
        public DesignTexture RenderingVideoTexture(long time, bool seekmode, bool prerendermode) {
            DesignTexture pRet = null;
            IntPtr pTextureHandle = CD2DWrapper.RenderingVideoTexture(this, time, seekmode, prerendermode);
            if (pTextureHandle == IntPtr.Zero) {
                return null;
            }
            try {
                pRet = new DesignTexture();
                pRet.Attach(D3DTextureType.D3D10Texture2D, pTextureHandle);
                DesignTexture pReplace = pRet;
                pRet = null;
                return pReplace;
            }
            finally {
                if (pRet != null) {
                    pRet.Dispose();
                }
                CD2DWrapper.ReleaseResource(pTextureHandle);
            }
        }

        /// <summary>
        /// Both branches reach Cleanup, because OnDispose calls it.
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
