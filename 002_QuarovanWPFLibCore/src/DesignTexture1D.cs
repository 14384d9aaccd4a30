/*
 * Holds one native 1D texture pointer together with its type, bit format and integer width, all
 * starting at zero or Undefined. GetSize reports the width. Disposal follows the same pattern as
 * DesignTexture: Dispose() and the finalizer both reach InnerFreeTexture, and SuppressFinalize
 * prevents a second free.
 */
using System;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public partial class DesignTexture1D : IDisposable
    {
        private IntPtr m_pMyTexture;
        private D3DTextureType m_MyType;
        private D3DTextureBits m_MyBits;
        private int m_Width;
        unsafe static char* s_pMyClass;

        public DesignTexture1D()
        {
            m_pMyTexture = IntPtr.Zero;
            m_MyType = D3DTextureType.Undefined;
            m_MyBits = D3DTextureBits.Undefined;
            m_Width = 0;
        }

        private void InnerDispose()
        {
            InnerFreeTexture();
        }

        public IntPtr Texture
        { get { return m_pMyTexture; } }

        public D3DTextureType TextureType
        { get { return m_MyType; } }

        public D3DTextureBits TextureBits
        { get { return m_MyBits; } }

        /// <summary>
        /// Returns the width alone; there is no height field.
        /// </summary>
        public int GetSize()
        {
            return m_Width;
        }

        public void GetImageBits(IntPtr dest)
        {
        }

        public byte[] GetImageBits()
        {
            return null;
        }

        ~DesignTexture1D()
        {
            Dispose(false);
        }

        #region => IDispose <=
        /// <summary>
        /// Both branches free the texture; disposing only picks whether the path goes through
        /// InnerDispose.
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
