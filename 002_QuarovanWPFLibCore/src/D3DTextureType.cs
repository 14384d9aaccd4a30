/*
 * Texture kind and bit format enums; Undefined is the zero value, so unset fields read Undefined.
 */
namespace Quarovan.WPFLibCore {
    public enum D3DTextureType {
        Undefined,
        D3D10Texture2D,
    }

    public enum D3DTextureBits {
        Undefined,
    }
}
