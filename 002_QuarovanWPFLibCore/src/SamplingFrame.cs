/*
 * Carries one sampled frame: its texture, raw image data, size, offset, trimming flag, source
 * dimensions and sampling time. Both dispose paths end in Cleanup.
 */
using System;

using System.Windows;
using System.Windows.Interop;

using Quarovan.WPFLib.Common;
using Quarovan.Shared;

namespace Quarovan.WPFLibCore {
    public partial class SamplingFrame : IDisposable {
        private DesignTexture m_Texture;
        private CSamplingData m_SamplingData;
        private IntPtr m_ImageData;
        /// <summary>
        /// Size and offset are kept boxed as ValueType, so callers unbox them to Size and Point.
        /// </summary>
        private ValueType m_szImage;

        private ValueType m_ptOffset;
        private bool m_bTrimming;

        private int m_srcWidth;
        private int m_srcHeight;

        private long m_SamplingTime;
        private static unsafe char* s_pMyClass;

        public SamplingFrame() {
            m_Texture = null;
            m_SamplingData = null;
            // Because empty values are boxed here, GetImageSize and GetImageOffset return a zero
            // size and origin, not null, on a new frame.
            m_szImage = new Size();
            m_ptOffset = new Point();
            m_bTrimming = false;
            m_SamplingTime = 0L;
            m_ImageData = IntPtr.Zero;
        }

        private void OnDispose() {
            Cleanup();
        }

        public ValueType GetImageSize() {
            return m_szImage;
        }

        public ValueType GetImageOffset() {
            return m_ptOffset;
        }

        public bool IsTrimming() {
            return m_bTrimming;
        }

        /// <summary>
        /// Goes through GetTexture rather than reading m_Texture directly.
        /// </summary>
        public DesignTexture Texture { get { return GetTexture(); } }
        public long SamplingTime { get { return m_SamplingTime; } }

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
