/*
 * Opens media files with Core's video handle and uses it to decide whether a file can serve as a
 * picture or a sound source. MediaSource.Open turns read errors into PhotoMovieException and
 * content Core rejects into null. Each validator opens, inspects and disposes the handle within a
 * single call. AudioValidator's instance check also stores the media length in its view model.
 */
using System;
using System.IO;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLibCore;

namespace Quarovan.WPFLib.Control.PhotoMovie
{
    /// <summary>
    /// 素材ファイルをCoreのCD2DVideoHandleで開く
    /// </summary>
    internal static class MediaSource
    {
        /// <summary>
        /// 扱えない内容ならnull。読めないファイルはPhotoMovieException
        /// </summary>
        internal static CD2DVideoHandle Open(string filename, bool imagepriority)
        {
            if (string.IsNullOrEmpty(filename)) throw new PhotoMovieException(BasicErrorCode.ParameterIsNull, "filename", typeof(MediaSource));
            byte[] data;
            try
            {
                // The whole file is read into memory before Core sees it.
                data = File.ReadAllBytes(filename);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // Only IO and access errors are wrapped. Others, such as an invalid path,
                // propagate unchanged.
                throw new PhotoMovieException(BasicErrorCode.FailedToExecute, filename + " : " + ex.Message, typeof(MediaSource));
            }
            var handle = new CD2DVideoHandle();
            // When Attach fails, the handle is disposed here because the caller receives only
            // null.
            if (handle.Attach(data, imagepriority)) return handle;
            handle.Dispose();
            return null;
        }
    }

    /// <summary>
    /// 素材（静止画または動画）の検査
    /// </summary>
    public static class ImageValidator
    {
        /// <summary>
        /// 開ける静止画か動画ならtrue。読めないファイルはCommonException
        /// </summary>
        public static bool IsValid(string filename)
        {
            using (var handle = MediaSource.Open(filename, true))
            {
                // 音声だけのファイルは素材にならない
                return handle != null && handle.GetVideoFormat() != "MP3";
            }
        }
    }

    /// <summary>
    /// 音声素材（音声を持つ動画・音声コンテナ）の検査
    /// </summary>
    public class AudioValidator
    {
        private PencilViewModelBase _audio;

        /// <summary>
        /// 静止画でなく開けるならtrue。読めないファイルはCommonException
        /// </summary>
        public static bool IsValid(string filename)
        {
            using (var handle = MediaSource.Open(filename, false))
            {
                // The file is opened without image priority, and a handle that still reports an
                // image is rejected.
                return handle != null && !handle.IsImage;
            }
        }

        /// <summary>
        /// 検査する音声のビューモデル（Source、SourceDuration）
        /// </summary>
        public void Initialize(PencilViewModelBase audio)
        {
            _audio = audio;
        }

        /// <summary>
        /// 音声のSourceを検査し、有効ならSourceDurationに素材の長さを入れる
        /// </summary>
        public bool IsValid()
        {
            // Initialize must have set _audio before this call.
            using (var handle = MediaSource.Open((string)_audio.GetPropValue("Source"), false))
            {
                if (handle == null || handle.IsImage) return false;
                // This is the SourceDuration that AudioControler uses as the end point when a
                // sound has no EndPosition.
                _audio.SetPropValue("SourceDuration", handle.GetDuration());
                return true;
            }
        }
    }
}
