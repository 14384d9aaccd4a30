/*
 * Starts the rendering engine and caches the media that frames draw. Initialize can force WPF
 * software rendering, then checks that the engine works by creating a 1×1 D3D10 texture through
 * Core. Any failure is wrapped, reported and rethrown. ImageStocker keeps one loaded item per
 * source string. Get loads each source once and caches even a null result. Keep drops and disposes
 * entries outside the given set, but only when CacheLimited is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Quarovan.WPFLib.Control.PhotoMovie;
using Quarovan.WPFLibCore;

namespace Quarovan.WPFLib.Common.PhotoMovie
{
    /// <summary>
    /// 描画エンジンの起動
    /// </summary>
    public static class Initializer
    {
        /// <summary>
        /// ソフトウェア（Warp）で描画する
        /// </summary>
        public static bool UseWarpFlag { get; set; }

        /// <summary>
        /// エフェクト用テクスチャを8bitにする
        /// </summary>
        public static bool Use8bitTexture { get; set; }

        /// <summary>
        /// エンジンを起動する。失敗はCode 0、ExtCode 1000のCommonExceptionで報告して投げる
        /// </summary>
        public static void Initialize()
        {
            try
            {
                // ProcessRenderMode applies to every WPF window in the process, not only to this
                // engine.
                if (UseWarpFlag) RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                // The engine is up when Core's device gives a texture.
                using (var texture = new DesignTexture())
                {
                    texture.CreateTexture(D3DTextureType.D3D10Texture2D, 1, 1);
                    if (texture.Texture == IntPtr.Zero) throw new InvalidOperationException("D3D10Texture2D");
                }
            }
            catch (Exception ex)
            {
                // The caller receives this CommonException, not the original exception, and Report
                // has already run by the time it is thrown.
                var error = new CommonException(0, 1000, "Initializer.Initialize", ex.Message, typeof(Initializer).FullName, ex);
                error.Report();
                throw error;
            }
        }
    }

    /// <summary>
    /// 描画する素材（静止画はWPFのBitmapSource、動画はCoreのCD2DVideoHandle）のキャッシュ
    /// </summary>
    public static class ImageStocker
    {
        private static readonly Dictionary<string, object> _stock = new Dictionary<string, object>();

        /// <summary>
        /// 直前の描画で使った素材だけを残す
        /// </summary>
        public static bool CacheLimited { get; set; }

        /// <summary>
        /// 素材（ファイルのパスまたはURI）。開けなければnull
        /// </summary>
        internal static object Get(string source)
        {
            object item;
            if (!_stock.TryGetValue(source, out item))
            {
                item = Load(source);
                // A failed load is cached as null too, so a missing or unusable source is not
                // tried again until Keep removes it.
                _stock[source] = item;
            }
            return item;
        }

        internal static void Keep(ICollection<string> used)
        {
            if (!CacheLimited) return;
            // ToList takes a snapshot of the keys first, because removing entries while
            // enumerating the dictionary's Keys would throw.
            foreach (var key in _stock.Keys.Where(k => !used.Contains(k)).ToList())
            {
                // Only disposable items such as video handles are disposed; other cached items are
                // simply dropped.
                var video = _stock[key] as IDisposable;
                if (video != null) video.Dispose();
                _stock.Remove(key);
            }
        }

        private static object Load(string source)
        {
            try
            {
                if (File.Exists(source))
                {
                    var video = MediaSource.Open(source, true);
                    // A file Core cannot open yields null, and a non-image file is returned as
                    // video. An image is closed again here and loaded as a WPF bitmap below, which
                    // is also the path for sources that are not existing files.
                    if (video == null || !video.IsImage) return video;
                    video.Dispose();
                }
                // OnLoad decodes the whole image now, so the file is not held open afterwards.
                return BitmapFrame.Create(new Uri(source, UriKind.RelativeOrAbsolute), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            catch (Exception ex) when (ex is IOException || ex is NotSupportedException || ex is FormatException)
            {
                // A malformed URI raises UriFormatException, which is a FormatException, so it
                // also ends up as a cached null.
                return null;
            }
        }
    }
}
