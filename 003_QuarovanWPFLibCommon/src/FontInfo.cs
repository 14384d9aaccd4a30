/*
 * Gathers per-font data for WPF text layout: a table of substitute glyph indexes for vertical
 * placement, and "black box" extents (top, bottom and widest advance) measured over the glyphs of
 * Latin and CJK-related Unicode ranges. FontInfoManager computes both and caches them in static
 * dictionaries keyed by the font file's absolute URI, under one shared lock; a null result is
 * cached like any other. FontInfo binds one GlyphTypeface to these cached objects. It is built
 * only through FontInfoManager.GetFontInfo, which runs the constructor (vertical map) and then
 * Initialize (black box). Separately, FontInfoManager lazily reads WPF's "Global User Interface"
 * composite font to pick an installed fallback family for a character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Media;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 個別文字のレイアウト情報
    /// </summary>
    public class FontLayoutInfo
    {
        /// <summary>
        /// 文字そのもの
        /// </summary>
        public char Ch { get; set; }
    }

    /// <summary>
    /// フォント情報
    /// </summary>
    public class FontInfo
    {
        /// <summary>
        /// _mygtf is the face this instance describes; _verticalmap maps a horizontal glyph index
        /// to its vertical substitute and may be null.
        /// </summary>
        private GlyphTypeface _mygtf;
        private Dictionary<uint, uint> _verticalmap;

        /// <summary>
        /// This path gives the only way to create an instance from outside; Initialize must follow
        /// the constructor, or the metrics stay at the all-zero Empty box.
        /// </summary>
        internal static FontInfo CreateElement(GlyphTypeface gtf)
        {
            FontInfo ret = new FontInfo(gtf);
            ret.Initialize();
            return ret;
        }

        /// <summary>
        /// フォント黒枠情報
        /// </summary>
        private FontInfoManager.FontBlackBox _blackboxinfo = FontInfoManager.FontBlackBox.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected FontInfo(GlyphTypeface gtf)
        {
            // The map comes from the shared cache, so every FontInfo for the same font file holds
            // the same dictionary instance.
            this._mygtf = gtf;

            this._verticalmap = FontInfoManager.GetVerticalMap(gtf);
        }

        /// <summary>
        /// 内部構造を作る
        /// </summary>
        protected void Initialize()
        {
            // Replaces the Empty placeholder with the cached black box for this face.
            _blackboxinfo = FontInfoManager.GetBlackBox(_mygtf);
        }

        /// <summary>
        /// 指定された文字のレイアウト情報を取得する。
        /// </summary>
        /// <param name="ch">文字</param>
        /// <returns>文字のレイアウト情報</returns>
        public FontLayoutInfo GetFontLayout(char ch)
        {
            // This overload allocates a new result on each call; the overload below fills an
            // object the caller supplies.
            FontLayoutInfo ret = new FontLayoutInfo();
            this.GetFontLayout(ch, ret);

            return ret;
        }

        /// <summary>
        /// 指定された文字のレイアウト情報を取得する。
        /// メモリ効率改善版
        /// </summary>
        /// <param name="ch">文字</param>
        /// <param name="dest">文字のレイアウト情報</param>
        public void GetFontLayout(char ch, FontLayoutInfo dest)
        {
            // Only the character itself is recorded; no metrics are filled in.
            dest.Ch = ch;
        }

        /// <summary>
        /// 縦置き作成のためのインデックスを取得する
        /// </summary>
        /// <param name="index">横書きインデックス</param>
        /// <returns>対応する縦置きインデックス</returns>
        [CLSCompliant(false)]
        public uint GetVerticalIndex(uint index)
        {
            // A font with no table maps every index to itself.
            if (_verticalmap == null)
            {
                return index;
            }
            // With a map of {100: 250}, index 100 returns 250 and index 101 returns 101 unchanged.
            if (!_verticalmap.ContainsKey(index))
            {
                return index;
            }
            return _verticalmap[index];
        }

        #region プロパティ
        /// <summary>
        /// Ascent /ベースラインよりも上
        /// </summary>
        public double Ascent
        {
            get { return _blackboxinfo.Ascent; }
        }

        /// <summary>
        /// Descent / ベースラインよりも下
        /// </summary>
        public double Descent
        {
            get { return _blackboxinfo.Descent; }
        }

        /// <summary>
        /// ベースライン(上からの高さ)
        /// </summary>
        public double BaseLine
        {
            get { return _blackboxinfo.BaseLine; }
        }

        /// <summary>
        /// 高さ
        /// </summary>
        public double Height
        {
            get { return _blackboxinfo.Height; }
        }

        /// <summary>
        /// 上端からのマージン
        /// </summary>
        public double TopBearing
        {
            get { return _blackboxinfo.TopBearing; }
        }

        /// <summary>
        /// 下端からのマージン
        /// </summary>
        public double BottomBearing
        {
            get { return _blackboxinfo.BottomBearing; }
        }

        /// <summary>
        /// 幅
        /// </summary>
        public double Width
        {
            get { return _blackboxinfo.Width; }
        }

        /// <summary>
        /// 文字切り出し用の調整高さ
        /// </summary>
        public double AdjustHeight
        {
            // The vertical extent left after removing both bearings, floored at 1. With Height
            // 1.2, TopBearing 0.1 and BottomBearing 0.15 it gives 0.95, which the floor raises to
            // 1. The Empty box (all zeros) also yields 1.
            get { return Math.Max(1, this.Height - (this.TopBearing + this.BottomBearing)); }
        }
        #endregion
    }   // class FontInfo

    /// <summary>
    /// フォント管理
    /// </summary>
    public static class FontInfoManager
    {
        /// <summary>
        /// フォント操作情報キャッシュ作成
        /// </summary>
        /// <param name="tf">対象Typeface</param>
        /// <returns>フォント操作情報キャッシュ(失敗した場合はNULL)</returns>
        public static FontInfo GetFontInfo(Typeface tf)
        {
            GlyphTypeface gtf = null;
            // A Typeface that has no single GlyphTypeface yields null rather than an exception.
            if (!tf.TryGetGlyphTypeface(out gtf))
            {
                return null;
            }

            return GetFontInfo(gtf);
        }

        /// <summary>
        /// フォント操作情報キャッシュ作成
        /// </summary>
        /// <param name="gtf">対象GlyphTypeface</param>
        /// <returns>フォント操作情報キャッシュ(失敗した場合はNULL)</returns>
        public static FontInfo GetFontInfo(GlyphTypeface gtf)
        {
            // No FontInfo caching happens here: each call builds a new object, but its map and
            // black box come from the caches.
            return FontInfo.CreateElement(gtf);
        }

        /// <summary>
        /// A single lock guards both _innerdic and _blackbocdic; each dictionary is keyed by font
        /// file URI.
        /// </summary>
        private static object MyLock = new object();
        private static Dictionary<string, Dictionary<uint, uint>> _innerdic =
            new Dictionary<string, Dictionary<uint, uint>>();

        /// <summary>
        /// 縦置き変換テーブル作成
        /// </summary>
        /// <param name="tf">対象Typeface</param>
        /// <returns>縦置き変換テーブル(失敗した場合はNULL)</returns>
        public static Dictionary<uint, uint> GetVerticalMap(Typeface tf)
        {
            GlyphTypeface gtf = null;
            if (!tf.TryGetGlyphTypeface(out gtf))
            {
                return null;
            }

            return GetVerticalMap(gtf);
        }

        /// <summary>
        /// 縦置き変換テーブル作成
        /// </summary>
        /// <param name="gtf">対象GlyphTypeface</param>
        /// <returns>縦置き変換テーブル(失敗した場合はNULL)</returns>
        public static Dictionary<uint, uint> GetVerticalMap(GlyphTypeface gtf)
        {
            if (gtf == null)
            {
                return null;
            }
            // The cache key is the font file's absolute URI.
            string filename = gtf.FontUri.AbsoluteUri;

            Dictionary<uint, uint> innerdic = null;

            lock (MyLock)
            {
                // The lookup and the creation both happen inside the lock, so each file's table is
                // built at most once. A null result is stored too, so a font without a usable
                // table is not queried again.
                if (!_innerdic.TryGetValue(filename, out innerdic))
                {
                    var fi = FontHandler.CreateFontInfo(gtf);
                    if (fi != null)
                    {
                        innerdic = fi.GetVertLayoutTable();
                    }
                    else
                    {
                        innerdic = null;
                    }
                    _innerdic.Add(filename, innerdic);
                }

                return innerdic;
            }
        }

        /// <summary>
        /// 黒枠バウンディングボックスサイズ
        /// </summary>
        /// <param name="tf">対象Typeface</param>
        /// <returns>黒枠情報(失敗した場合はNULL)</returns>
        public static FontBlackBox GetBlackBox(Typeface tf)
        {
            GlyphTypeface gtf = null;
            if (!tf.TryGetGlyphTypeface(out gtf))
            {
                return null;
            }

            return GetBlackBox(gtf);
        }

        private static Dictionary<string, FontBlackBox> _blackbocdic =
            new Dictionary<string, FontBlackBox>();

        /// <summary>
        /// 黒枠バウンディングボックスサイズ
        /// </summary>
        /// <param name="gtf">対象GlyphTypeface</param>
        /// <returns>黒枠情報(失敗した場合はNULL)</returns>
        public static FontBlackBox GetBlackBox(GlyphTypeface gtf)
        {
            if (gtf == null)
            {
                return null;
            }
            // Same cache pattern as GetVerticalMap. The whole glyph scan in CreateElement runs
            // while the lock is held, which blocks other callers of either cache.
            string filename = gtf.FontUri.AbsoluteUri;

            FontBlackBox innerdic = null;

            lock (MyLock)
            {
                if (!_blackbocdic.TryGetValue(filename, out innerdic))
                {
                    innerdic = FontInfoManager.FontBlackBox.CreateElement(gtf);
                    _blackbocdic.Add(filename, innerdic);
                }

                return innerdic;
            }
        }
        /// <summary>
        /// 黒枠情報。
        /// </summary>
        public class FontBlackBox
        {
            /// <summary>
            /// 黒枠情報を作成する
            /// </summary>
            /// <param name="gtf">対象GlyphTypeface</param>
            /// <returns>黒枠情報</returns>
            public static FontBlackBox CreateElement(GlyphTypeface gtf)
            {
                // The constructor is protected, so a computed box is made only here; every other
                // box is Empty.
                FontBlackBox ret = new FontBlackBox();
                ret.Initialize(gtf);
                return ret;
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            protected FontBlackBox()
            {
            }

            /// <summary>
            /// 問題の図形は基本的に黒枠とする
            /// </summary>
            /// <param name="ch">文字</param>
            /// <returns>黒枠で良いならtrue</returns>
            private bool IsBlackBoxCalcTarget(int ch)
            {
                // Returns true for these code point ranges, lower bounds inclusive and upper
                // bounds exclusive: ASCII, 0x3000–0x30FF (CJK punctuation, hiragana, katakana),
                // 0x31F0–0x32FF, 0x3400–0x4DBF (CJK Extension A), 0x4E00–0xA48F (CJK ideographs
                // and Yi), and 0xF900–0xFAFF (compatibility ideographs). 'A' (0x41) and '漢'
                // (0x6F22) count; 'é' (0xE9) does not.
                if (ch < 0)
                {
                    return false;
                }

                // ASCII 文字は該当
                if (ch < 128)
                {
                    return true;
                }
                // ｶﾅｶﾅ
                if (0x3000 <= ch && ch < 0x3100)
                {
                    return true;
                }
                // ﾛｰﾏ数字とか……
                if (0x31F0 <= ch && ch < 0x3300)
                {
                    return true;
                }
                // あたりの漢字
                if (0x3400 <= ch && ch < 0x4DC0)
                {
                    return true;
                }
                // そして漢字……
                if (0x4E00 <= ch && ch < 0xA490)
                {
                    return true;
                }
                // その他の記号類
                if (0xF900 <= ch && ch < 0xFB00)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// GlyphTypeface metrics are relative to an em size of 1. Start with top = Height and
            /// bottom = 0 so the first counted glyph sets both, then widen them glyph by glyph.
            /// </summary>
            protected void Initialize(GlyphTypeface gtf)
            {
                BaseLine = gtf.Baseline;
                Height = gtf.Height;

                double top = Height;
                double bottom = 0;
                double right = 0;
                foreach (var map in gtf.CharacterToGlyphMap)
                {
                    if (IsBlackBoxCalcTarget(map.Key))
                    {
                        // The metric arrays are indexed by glyph index (map.Value), not by
                        // character code.
                        double adh = gtf.AdvanceHeights[map.Value]; // adh
                        double dbl = gtf.DistancesFromHorizontalBaselineToBlackBoxBottom[map.Value];    // dbl
                        double tsb = gtf.TopSideBearings[map.Value];    // tsb
                        double bsb = gtf.BottomSideBearings[map.Value]; // bsb
                        double adw = gtf.AdvanceWidths[map.Value];  // adw

                        // bt is the bottom of the glyph's black box, measured downward from the
                        // font's top, and ft is its top: bt minus the ink height adh − tsb − bsb.
                        // With BaseLine 0.88, dbl 0.12, adh 1.0, tsb 0.1 and bsb 0.05, bt is 1.0
                        // and ft is 0.15.
                        double bt = BaseLine + dbl;
                        double ft = BaseLine + dbl - (adh - tsb - bsb);
                        if (top > (ft))
                        {
                            top = ft;
                        }
                        if (bottom < bt)
                        {
                            bottom = bt;
                        }

                        if (right < adw)
                        {
                            right = adw;
                        }
                    }
                }

                // With Height 1.2 and a lowest bottom of 1.0, BottomBearing is 0.2. If no glyph
                // falls in the target ranges, both bearings equal Height and Width is 0.
                TopBearing = top;
                BottomBearing = Height - bottom;
                Width = right;
            }

            /// <summary>
            /// 空情報
            /// </summary>
            public static readonly FontBlackBox Empty = new FontBlackBox();

#region プロパティ
            /// <summary>
            /// Ascent /ベースラインよりも上
            /// </summary>
            public double Ascent
            {
                // Ascent is the baseline's distance from the top.
                get { return BaseLine; }
            }

            /// <summary>
            /// Descent / ベースラインよりも下
            /// </summary>
            public double Descent
            {
                // Descent is the remaining height below the baseline.
                get { return Height - BaseLine; }
            }

            /// <summary>
            /// ベースライン(上からの高さ)
            /// </summary>
            public double BaseLine { get; private set; }

            /// <summary>
            /// 高さ
            /// </summary>
            public double Height { get; private set; }

            /// <summary>
            /// 上端からのマージン
            /// </summary>
            public double TopBearing { get; private set; }

            /// <summary>
            /// 下端からのマージン
            /// </summary>
            public double BottomBearing { get; private set; }

            /// <summary>
            /// 幅
            /// </summary>
            public double Width { get; private set; }
#endregion
        }   // class FontBlackBox

        /// <summary>
        /// Unicode文字Indexからの漢字置換の逆表
        /// </summary>
        /// <param name="gtf">現在のフォント</param>
        /// <param name="index">Unicode文字Index</param>
        /// <returns>文字情報</returns>
        [CLSCompliant(false)]
        public static char ReverseGet(GlyphTypeface gtf, uint index)
        {
            // A linear scan of the character map returns the first character found that maps to
            // this glyph index; when several characters share a glyph, which one wins depends on
            // enumeration order. The cast keeps only the low 16 bits of the code point.
            foreach (KeyValuePair<int, ushort> pair in gtf.CharacterToGlyphMap)
            {
                if (pair.Value == index)
                {
                    return (char)pair.Key;
                }
            }

            // '\0' signals that no character maps to the glyph.
            return '\0';
        }

        private class UnicodeRangeInfo
        {
            /// <summary>
            /// code is a comma-separated list of hex ranges, such as "3000-30FF,31F0-31FF", each
            /// stored with inclusive bounds. An entry that is not exactly two parts, such as a
            /// single code point, is skipped. Bad hex makes int.Parse throw.
            /// </summary>
            public static void Apppend(List<UnicodeRangeInfo> list, string code, string target)
            {
                if (string.IsNullOrEmpty(code))
                {
                    return;
                }
                var ar = code.Split(new char[] { ',' });
                int begin = 0;
                int end = 0;
                foreach (string ss in ar)
                {
                    var p = ss.Split(new char[] { '-' });
                    if (p.Length == 2)
                    {
                        begin = int.Parse(p[0], System.Globalization.NumberStyles.HexNumber);
                        end = int.Parse(p[1], System.Globalization.NumberStyles.HexNumber);
                        list.Add(new UnicodeRangeInfo(begin, end, target));
                    }
                }
            }

            protected UnicodeRangeInfo(int begin, int end, string target)
            {
                Begin = begin;
                End = end;
                Target = target;
            }
            public int Begin { get; private set; }
            public int End { get; private set; }
            public string Target { get; private set; }
        }

        /// <summary>
        /// 指定されている文字列から有効なフォントを選択する
        /// </summary>
        /// <param name="target">対象文字列</param>
        /// <returns>有効なフォント</returns>
        private static FontFamily GetValidFont(string target)
        {
            // target is a comma-separated list of family names. The first name that resolves to a
            // GlyphTypeface is returned; null means none did.
            if (string.IsNullOrEmpty(target))
            {
                return null;
            }

            string[] ar = target.Split(new char[] { ',' });
            foreach (var ss in ar)
            {
                Typeface imsi = new Typeface(ss.Trim());
                GlyphTypeface gt = null;
                if (imsi.TryGetGlyphTypeface(out gt))
                {
                    var ret = new FontFamily(ss.Trim());
                    return ret;
                }
            }

            return null;
        }

        private static List<UnicodeRangeInfo> _innerconverttable = null;

        /// <summary>
        /// リスト作成
        /// </summary>
        private static void CreateConvertList()
        {
            var list = new List<UnicodeRangeInfo>();

            // WPF's built-in composite font; each FamilyMap gives Unicode ranges, a target family
            // list and an optional language.
            var ff = new FontFamily("Global User Interface");

            var ci = System.Globalization.CultureInfo.CurrentCulture;

            foreach (FontFamilyMap fm in ff.FamilyMaps)
            {
                System.Globalization.CultureInfo lang = null;
                if (fm.Language != null)
                {
                    // A map language is turned into a specific culture so it can be compared by
                    // name with the current culture.
                    lang = fm.Language.GetSpecificCulture();
                }

                // 言語不明の場合はいずれにしても参照
                // 現在のスレッド言語と一緒の場合は該当
                if (lang == null || lang.Name == ci.Name)
                {
                    // Map order is kept, and the lookup below takes the first range that matches,
                    // so earlier maps take precedence.
                    UnicodeRangeInfo.Apppend(list, fm.Unicode, fm.Target);
                }
            }
            // Published only once filled, so a lookup on another thread never sees a partial list.
            _innerconverttable = list;

        }

        /// <summary>
        /// 指定されたUniCode範囲の適切なフォントを返す
        /// </summary>
        /// <param name="ch">対象文字Index</param>
        /// <returns>該当フォント</returns>
        public static FontFamily GetDefaultReplaceFontFamily(char ch)
        {
            // The table is built on first use, with the culture of that moment; a later culture
            // change does not rebuild it. Two threads may both build it before one publishes.
            if (_innerconverttable == null)
            {
                CreateConvertList();
            }

            foreach (var info in _innerconverttable)
            {
                // Bounds are inclusive. The first range that contains ch decides the result: if
                // none of its families is installed, null is returned without trying later ranges.
                if (info.Begin <= ch && ch <= info.End)
                {
                    return GetValidFont(info.Target);
                }
            }

            return null;
        }
    }
}
