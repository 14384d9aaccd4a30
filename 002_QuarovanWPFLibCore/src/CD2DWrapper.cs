/*
 * Convenience overloads that each fill the last argument of a fuller overload with a default: null
 * for DrawPathGeometry and IntPtr.Zero for RenderingVideoTexture. The fuller overload's result is
 * passed straight through.
 */
using System;
using System.Windows;

using Quarovan.WPFLib.TL.Common;
using Quarovan.WPFLib.Common;
using Quarovan.Shared;

namespace Quarovan.WPFLibCore {
    public static partial class CD2DWrapper {
        private static unsafe char* s_pMyClass;

        public static void DrawPathGeometry(IntPtr rendertarget, double posx, double posy, double strokeWidth, DesignMatrix4x4 matrix, CD2DResource path, CD2DResource facebrush, CD2DResource pathbrush) {
            DrawPathGeometry(rendertarget, posx, posy, strokeWidth, matrix, path, facebrush, pathbrush, null);
        }

        public static IntPtr RenderingVideoTexture(CD2DVideoHandle video, long time, bool seekmode, bool prerendermode) {
            return RenderingVideoTexture(video, time, seekmode, prerendermode, IntPtr.Zero);
        }
    }
}
