/*
 * Owns one native texture pointer together with its type, bit format and size, all starting at
 * zero or Undefined, and frees it through the dispose pattern. Dispose() and the finalizer both
 * end in InnerFreeTexture; SuppressFinalize after Dispose() stops a second free.
 */
using System;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public partial class DesignTexture : IDisposable
    {
        private IntPtr m_pMyTexture;
        private D3DTextureType m_MyType;
        private D3DTextureBits m_MyBits;
        private double m_Width;
        private double m_Height;

        unsafe static char* s_pMyClass;

        public DesignTexture()
        {
            m_pMyTexture = IntPtr.Zero;
            m_MyType = D3DTextureType.Undefined;
            m_MyBits = D3DTextureBits.Undefined;
            m_Width = 0.0f;
            m_Height = 0.0f;
        }

        private void InnerDispose()
        {
            InnerFreeTexture();
        }

        /// <summary>
        /// Forwards with 1 as the fourth argument.
        /// </summary>
        public void CreateTexture(D3DTextureType type, int sx, int sy)
        {
            CreateTexture(type, sx, sy, 1);
        }

        public IntPtr Texture
        { get { return m_pMyTexture; } }

        public D3DTextureType TextureType
        { get { return m_MyType; } }

        public D3DTextureBits TextureBits
        { get { return m_MyBits; } }

        ~DesignTexture()
        {
            Dispose(false);
        }

        #region => IDispose <=
        /// <summary>
        /// disposing tells an explicit Dispose() apart from the finalizer, though both branches
        /// free the texture.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Managed Resouces Free!
                InnerDispose();
            }
            else
            {
                // Unmanaged Resouces Free!
                InnerFreeTexture();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
