/*
 * Reads fixed-size byte blocks from a seekable stream, from the stream's current position, and
 * wraps each in a StreamDataBlock with a chosen byte order. Seek, CurrentPosition and Length all
 * go straight to the wrapped stream, so its position is the only state.
 */
using System.IO; 

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// ブロック単位でファイルを読み込むのを支援するクラス
    /// </summary>
    public class StreamBlockReader
    {
        public static StreamBlockReader CreateReader( Stream stream )
        {
            if (stream == null)
            {
                // A null stream yields no reader rather than an exception.
                return null;
            }

            var reader = new StreamBlockReader(stream);
            return reader;
        }

        /// <summary>
        ///  このクラスはシーク機能付きのストリームが必須
        /// </summary>
        /// <param name="stream"></param>
        protected StreamBlockReader( Stream stream )
        {
            _stream = stream;
        }

        /// <summary>
        /// 位置の決定
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool Seek( long position )
        {
            // Valid positions run from 0 to Length - 1: in a 10-byte stream Seek(9) succeeds, and
            // Seek(10), the end, returns false.
            if (position < 0 || position >= Length)
            {
                return false;
            }
            return (_stream.Seek(position, SeekOrigin.Begin) == position);
        }

        /// <summary>
        /// バイナリユーティリティクラスを生成(レンジチェック付き)
        /// </summary>
        /// <param name="length">アクセスするバイトサイズ</param>
        /// <returns>バイナリユーティリティクラス</returns>
        public StreamDataBlock GetDataBlock( int length )
        {
            // Defaults to big-endian.
            return GetDataBlock(length, true);
        }

        /// <summary>
        /// バイナリユーティリティクラスを生成(レンジチェック付き)
        /// </summary>
        /// <param name="length"></param>
        /// <param name="isbigendian"></param>
        /// <returns></returns>
        public StreamDataBlock GetDataBlock(int length, bool isbigendian)
        {
            // Example: at position 8 of a 10-byte stream, a 4-byte request fails here because 12 >
            // 10, and the position is left unchanged.
            if (CurrentPosition + length > Length)
            {
                return null;
            }
            var buf = new byte[length];
            // A short read also returns null, but by then the position has advanced past the bytes
            // that were read.
            if (_stream.Read(buf, 0, length) != length)
            {
                return null;
            }
            return new StreamDataBlock(buf, isbigendian);
        }

        public long CurrentPosition
        {
            get
            {
                return _stream.Position;
            }
        }

        public long Length
        {
            get
            {
                return _stream.Length;
            }
        }

        private Stream _stream;
    }
}
