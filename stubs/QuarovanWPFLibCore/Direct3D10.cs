// Stand-in for the native Direct3D10 half: effects and textures (a size and a reference count, no pixels).
using System;

namespace Quarovan.WPFLibCore {
    public partial class CD3D10Effect {
        private void Cleanup() {
            m_pEffectObject = IntPtr.Zero;
        }
    }

    public partial class DesignTexture {
        /// <summary>
        /// Takes its own reference, so the caller still releases its handle.
        /// </summary>
        public unsafe void Attach(D3DTextureType type, IntPtr texture) {
            InnerFreeTexture();
            if (texture == IntPtr.Zero) {
                return;
            }
            ID3D10Texture2D* pTexture = (ID3D10Texture2D*)texture.ToPointer();
            pTexture->AddRef();
            m_pMyTexture = texture;
            m_MyType = type;
            m_Width = pTexture->Width;
            m_Height = pTexture->Height;
        }

        public unsafe void CreateTexture(D3DTextureType type, int sx, int sy, int miplevels) {
            InnerFreeTexture();
            m_pMyTexture = new IntPtr(ID3D10Texture2D.Create(sx, sy));
            m_MyType = type;
            m_Width = sx;
            m_Height = sy;
        }

        private unsafe void InnerFreeTexture() {
            if (m_pMyTexture != IntPtr.Zero) {
                ((ID3D10Texture2D*)m_pMyTexture.ToPointer())->Release();
                m_pMyTexture = IntPtr.Zero;
            }
            m_MyType = D3DTextureType.Undefined;
            m_MyBits = D3DTextureBits.Undefined;
            m_Width = 0.0;
            m_Height = 0.0;
        }
    }

    public partial class DesignTexture1D {
        private void InnerFreeTexture() {
            m_pMyTexture = IntPtr.Zero;
            m_MyType = D3DTextureType.Undefined;
            m_MyBits = D3DTextureBits.Undefined;
            m_Width = 0;
        }
    }
}
