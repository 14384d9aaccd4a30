/*
 * Reads unsigned integers and four-character ASCII tags at byte offsets in an in-memory buffer,
 * using the byte order chosen at construction.
 */
using System.Text;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// バイナリユーティリティクラス
    /// 読み込んだブロック内の位置から値を取り出す
    /// </summary>
    public class StreamDataBlock
    {
        public StreamDataBlock(byte[] buf, bool isbigendian)
        {
            _buf = buf;
            _isbigendian = isbigendian;
        }

        /// <summary>
        /// 2バイト符号なし整数
        /// </summary>
        public ushort GetUInt16(int offset)
        {
            return (ushort)GetValue(offset, 2);
        }

        /// <summary>
        /// 4バイト符号なし整数
        /// </summary>
        public uint GetUInt32(int offset)
        {
            return (uint)GetValue(offset, 4);
        }

        /// <summary>
        /// 4文字のタグ(ASCII)
        /// </summary>
        public string GetTag(int offset)
        {
            return Encoding.ASCII.GetString(_buf, offset, 4);
        }

        private ulong GetValue(int offset, int size)
        {
            // 範囲外はIndexOutOfRangeException
            ulong ret = 0;
            for (int i = 0; i < size; i++)
            {
                // The value is built most significant byte first. Big-endian reads offset,
                // offset+1 and so on, while little-endian reads from offset+size-1 downwards, so
                // bytes 01 02 give 0x0102 big-endian and 0x0201 little-endian.
                ret = (ret << 8) | _buf[offset + (_isbigendian ? i : size - 1 - i)];
            }
            return ret;
        }

        public int Length
        {
            get
            {
                return _buf.Length;
            }
        }

        private byte[] _buf;
        private bool _isbigendian;
    }
}
