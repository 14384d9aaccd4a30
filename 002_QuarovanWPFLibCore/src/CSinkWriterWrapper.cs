/*
 * Wraps a native CSinkWriter pointer together with a roll setting and a texture, and adds short
 * overloads that fill defaults before calling the full versions. Both dispose paths end in
 * Cleanup.
 */
using System;
using System.Windows;

using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore {
    public partial class CSinkWriterWrapper : IDisposable {
        private SinkRollImage m_RollImage;
        private IntPtr m_pSinkWriter; // CSinkWriter
        private DesignTexture m_AccessableTexture;
        private static unsafe char* s_pMyClass;

        public CSinkWriterWrapper() {
            m_pSinkWriter = IntPtr.Zero;
            m_RollImage = SinkRollImage.Roll0;
            m_AccessableTexture = null;
        }

        private void OnDispose() {
            Cleanup();
        }

        /// <summary>
        /// Init overloads without a roll use SinkRollImage.Roll0, the same value the constructor
        /// sets.
        /// </summary>
        public unsafe void Init(string outputFile, char* format, int sx, int sy) {
            Init(outputFile, format, sx, sy, SinkRollImage.Roll0);
        }
        public void Init(string outputFile, MovieFormat format, int sx, int sy) {
            Init(outputFile, format, sx, sy, SinkRollImage.Roll0);
        }

        /// <summary>
        /// Passes 1 as the second argument of the two-argument overload.
        /// </summary>
        public void SetMovieInputRate(uint framerate) {
            SetMovieInputRate(framerate, 1);
        }
        /// <summary>
        /// Passes 1 as the fourth argument; the other arguments go through unchanged.
        /// </summary>
        public void SetMovieOutputRate(uint bitrate, double qualityrate, uint framerate) {
            SetMovieOutputRate(bitrate, qualityrate, framerate, 1);
        }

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
