/*
 * Builds a FontFileInfo for a WPF GlyphTypeface by reading the font's stream at a face index taken
 * from the URI fragment. Any exception while reading makes the result null.
 */
using System.Windows.Media;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// フォントファイル操作
    /// </summary>
    public static class FontHandler
    {
        /// <summary>
        /// フォントファイルの情報を作成する
        /// </summary>
        /// <param name="gtf">対象GlyphTypeface</param>
        /// <returns>フォントファイルの情報(失敗した場合はNULL)</returns>
        public static FontFileInfo CreateFontInfo(GlyphTypeface gtf)
        {
            // フォントコレクション(ttc)の2つ目以降は FontUri の末尾に #1 などと番号が付く
            int faceindex;
            // An empty or non-numeric fragment makes TryParse fail, which leaves faceindex at 0,
            // the first face.
            int.TryParse(gtf.FontUri.Fragment.TrimStart('#'), out faceindex);
            try
            {
                using (var stream = gtf.GetFontStream())
                {
                    return FontFileInfo.Create(stream, faceindex);
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
