/*
 * Small UTF-16 helpers: IsControl takes a code point, and the other three check and join surrogate
 * pairs.
 */
namespace Quarovan.WPFLib.Common
{
    /*****************************************************************
     * <Summary>
     * 文字列を扱いやすくするヘルパー
     * </Summary>
     *****************************************************************/
    public static class StringHelper
    {
        /*****************************************************************
         * <Function>
         * <Summary>
         * 特殊文字であるかを判別する
         * </Summary>
         * <param name="ch">対象文字</param>
         * <returns>制御文字ならtrue</returns>
         * </Function>
         *****************************************************************/
        public static bool IsControl(uint ch)
        {
            // Values from 0x10000 upward don't fit in a char. Without this check, 0x10009 would be
            // cast to 0x0009 and reported as a control character.
            if (ch >= 0x10000)
            {
                return false;
            }
            return char.IsControl((char)ch);
        }
        /*****************************************************************
         * <Function>
         * <Summary>
         * サロゲートペアの上位アドレスか判別する
         * </Summary>
         * <param name="ch">対象文字</param>
         * <returns>上位サロゲートならtrue</returns>
         * </Function>
         *****************************************************************/
        public static bool IsSurrogateLead(char ch)
        {
            // Lead surrogates occupy 0xD800 to 0xDBFF and trail surrogates 0xDC00 to 0xDFFF.
            return (0xd800 <= ch) && (ch <= 0xdBff);
        }
        /*****************************************************************
         * <Function>
         * <Summary>
         * サロゲートペアの下位アドレスかどうか判別する
         * </Summary>
         * <param name="ch">対象文字</param>
         * <returns>下位サロゲートならtrue</returns>
         * </Function>
         *****************************************************************/
        public static bool IsSurrogateTrail(char ch)
        {
            return (0xdc00 <= ch) && (ch <= 0xdfff);
        }
        /*****************************************************************
         * <Function>
         * <Summary>
         * サロゲートペアを結合する
         * </Summary>
         * <param name="high">上位位置</param>
         * <param name="low">下位位置</param>
         * <returns>正しい文字コード</returns>
         * </Function>
         *****************************************************************/
        public static uint CombineSurrogate(char high, char low)
        {
            // Neither argument is checked; the result is a valid code point only when
            // IsSurrogateLead and IsSurrogateTrail hold for the pair. Trace: 0xD83D masked to
            // 0x3D, shifted to 0xF400, plus 0x10000 gives 0x1F400, and OR with 0xDE00 & 0x3FF
            // (0x200) gives 0x1F600. The low 10 bits are zero before the OR, so the OR acts as an
            // addition.
            uint retval = (uint)high;
            retval &= 0x07ff;
            uint lowerval = (uint)low;
            lowerval &= 0x03ff;

            retval <<= 10;
            retval += 0x10000;
            retval |= lowerval;
            return retval;
        }
    }
}
