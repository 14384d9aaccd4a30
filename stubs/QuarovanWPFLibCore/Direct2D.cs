// Stand-in for the native Direct2D half: resources, path geometry, render target and drawing calls; nothing is drawn.
using System;
using System.Windows;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore {
    public partial class CD2DResource {
        private void InnerFree() {
            Release();
        }

        protected virtual void Release() {
            m_pMyResource = IntPtr.Zero;
        }
    }

    public partial class CD2DPathGeometry {
        /// <summary>
        /// The stand-in holds no geometry, so reg keeps its values.
        /// </summary>
        public void GetPoint(CD2DRenderTarget rendertarget, DesignMatrix4x4 matrix, Double pos, int index, PositionGetter reg) {
        }
    }

    public partial class CD2DRenderTarget {
        private void Cleanup() {
            m_pRenderTarget = IntPtr.Zero;
            m_pTargetTexture = IntPtr.Zero;
        }

        /// <summary>
        /// 1.0 (no scaling) while no ratio is set.
        /// </summary>
        public double GetAspectRatio() {
            return (m_activeaspect != 0.0) ? m_activeaspect : 1.0;
        }
    }

    public static partial class CD2DWrapper {
        public static void DrawPathGeometry(IntPtr rendertarget, double posx, double posy, double strokeWidth, DesignMatrix4x4 matrix, CD2DResource path, CD2DResource facebrush, CD2DResource pathbrush, CD2DPenStyle penstyle) {
        }

        /// <summary>
        /// Renders into target when one is given, else into a new texture of the source size.
        /// </summary>
        public static unsafe IntPtr RenderingVideoTexture(CD2DVideoHandle video, long time, bool seekmode, bool prerendermode, IntPtr target) {
            if (target != IntPtr.Zero) {
                ((ID3D10Texture2D*)target.ToPointer())->AddRef();
                return target;
            }
            Size size = (Size)video.GetSize();
            return RenderingVideoTexture(video, (int)size.Width, (int)size.Height, time, seekmode, prerendermode);
        }

        /// <summary>
        /// Returns a new texture of sx by sy holding one reference, or IntPtr.Zero when the video
        /// handle has no source attached.
        /// </summary>
        public static unsafe IntPtr RenderingVideoTexture(CD2DVideoHandle video, int sx, int sy, long time, bool seekmode, bool prerendermode) {
            if (video.VideoHandler == IntPtr.Zero && !video.IsImage && video.FrameAnimationHandler == null && video.GJPFHandler == null) {
                return IntPtr.Zero;
            }
            return new IntPtr(ID3D10Texture2D.Create(sx, sy));
        }

        public static unsafe void ReleaseResource(IntPtr resource) {
            if (resource != IntPtr.Zero) {
                ((ID3D10Texture2D*)resource.ToPointer())->Release();
            }
        }
    }
}
