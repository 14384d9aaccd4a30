/*
 * Parses a TrueType or OpenType font, or one face of a collection, and builds a map from
 * horizontal glyph ids to their vertical forms out of the GSUB 'vert' single substitutions. Create
 * reads the header, the table directory and the whole GSUB table through a StreamBlockReader.
 * ReadVertLayout collects the lookups of every 'vert' feature, and ReadSingleSubst adds each
 * covered glyph with its substitute, keeping the first mapping found for a glyph. Any exception
 * while reading is caught and gives null.
 */
using System.Collections.Generic;
using System.IO;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// フォントファイル(TrueType/OpenType)の情報
    /// </summary>
    public class FontFileInfo
    {
        /// <summary>
        /// フォントファイルを解析する
        /// </summary>
        /// <param name="stream">フォントファイル(シーク可能なストリーム)</param>
        /// <param name="faceindex">フォントコレクション(ttc)内の番号</param>
        /// <returns>フォントファイルの情報(解析できない場合はNULL)</returns>
        public static FontFileInfo Create(Stream stream, int faceindex)
        {
            // A null reader or a failed seek to the start gives null before anything is read.
            var reader = StreamBlockReader.CreateReader(stream);
            if (reader == null || !reader.Seek(0))
            {
                return null;
            }
            try
            {
                // For a single font, the first 12 bytes hold the version tag at 0 and the table
                // count at 4. For a collection, they hold the "ttcf" tag at 0 and the face count
                // at 8.
                var head = reader.GetDataBlock(12);
                if (head.GetTag(0) == "ttcf")
                {
                    // コレクションは指定番号のフォントのヘッダへ移動
                    var offsets = reader.GetDataBlock(4 * (int)head.GetUInt32(8));
                    // The offsets block holds one 32-bit offset per face, so face 2 is read at
                    // byte 8 of it; a failed seek gives null.
                    if (!reader.Seek(offsets.GetUInt32(4 * faceindex)))
                    {
                        return null;
                    }
                    // The face's own header is read and then checked like a standalone font. For a
                    // single font, faceindex is not used.
                    head = reader.GetDataBlock(12);
                }
                // Only these three version values pass; anything else gives null, including a
                // collection face with another value.
                if (head.GetUInt32(0) != 0x00010000 && head.GetTag(0) != "OTTO" && head.GetTag(0) != "true")
                {
                    return null;
                }

                var ret = new FontFileInfo();
                // GSUBがないフォントは縦置き変換なし(空のテーブル)
                var dir = reader.GetDataBlock(16 * head.GetUInt16(4));
                // Each directory record is 16 bytes: tag at 0, offset at 8, length at 12. For
                // example, 10 tables give a 160-byte block stepped at 0, 16, ..., 144.
                for (int i = 0; i < dir.Length; i += 16)
                {
                    if (dir.GetTag(i) == "GSUB")
                    {
                        // Directory offsets count from the start of the file, so Seek takes them
                        // as they are, inside a collection too.
                        if (!reader.Seek(dir.GetUInt32(i + 8)))
                        {
                            return null;
                        }
                        // The whole GSUB table becomes one block, and every offset used by the
                        // readers below is a position within it.
                        ret.ReadVertLayout(reader.GetDataBlock((int)dir.GetUInt32(i + 12)));
                    }
                }
                return ret;
            }
            catch
            {
                // 途中で切れている、範囲外を指しているなど
                return null;
            }
        }

        /// <summary>
        /// Instances come only from Create or from a derived class.
        /// </summary>
        protected FontFileInfo()
        {
        }

        /// <summary>
        /// 縦置き変換テーブル(GSUB 'vert' の単独置換)を読み込む
        /// </summary>
        /// <param name="gsub">GSUBテーブル全体</param>
        private void ReadVertLayout(StreamDataBlock gsub)
        {
            // The FeatureList and LookupList offsets sit at 6 and 8 of the GSUB header, relative
            // to its start.
            int featurelist = gsub.GetUInt16(6);
            int lookuplist = gsub.GetUInt16(8);

            // 'vert' はスクリプトごとにあるので、参照されるLookupをまとめて番号順に適用する
            var lookups = new SortedSet<int>();
            int count = gsub.GetUInt16(featurelist);
            for (int i = 0; i < count; i++)
            {
                // After a 2-byte count, each feature record is a 4-byte tag plus a 2-byte offset.
                // For example, record 3 starts at featurelist + 20.
                int record = featurelist + 2 + 6 * i;
                if (gsub.GetTag(record) == "vert")
                {
                    // The feature offset is relative to the FeatureList. In the feature table the
                    // lookup count is at 2, and the 2-byte lookup indices follow from 4.
                    int feature = featurelist + gsub.GetUInt16(record + 4);
                    int num = gsub.GetUInt16(feature + 2);
                    for (int j = 0; j < num; j++)
                    {
                        lookups.Add(gsub.GetUInt16(feature + 4 + 2 * j));
                    }
                }
            }

            foreach (int index in lookups)
            {
                // Lookup offsets are relative to the LookupList. Each lookup has its type at 0,
                // its subtable count at 4, and 2-byte subtable offsets relative to the lookup from
                // 6.
                int lookup = lookuplist + gsub.GetUInt16(lookuplist + 2 + 2 * index);
                int type = gsub.GetUInt16(lookup);
                int num = gsub.GetUInt16(lookup + 4);
                for (int j = 0; j < num; j++)
                {
                    int sub = lookup + gsub.GetUInt16(lookup + 6 + 2 * j);
                    // Lookup types other than 1 are skipped, except an extension lookup, whose
                    // subtable holds the wrapped type at 2 and a 32-bit offset relative to itself
                    // at 4. The extension is followed only when the wrapped type is 1.
                    if (type == 1)
                    {
                        ReadSingleSubst(gsub, sub);
                    }
                    else if (type == 7 && gsub.GetUInt16(sub + 2) == 1)
                    {
                        // 拡張Lookupの先が単独置換
                        ReadSingleSubst(gsub, sub + (int)gsub.GetUInt32(sub + 4));
                    }
                }
            }
        }

        /// <summary>
        /// 単独置換(Lookup type 1)の読み込み
        /// </summary>
        private void ReadSingleSubst(StreamDataBlock gsub, int sub)
        {
            int format = gsub.GetUInt16(sub);
            // The Coverage offset at 2 is relative to the subtable.
            int coverage = sub + gsub.GetUInt16(sub + 2);

            // Coverageの並び順がCoverage Indexになる
            var glyphs = new List<uint>();
            // At coverage + 2 is the glyph count for Coverage format 1, or the range count for
            // other formats.
            int count = gsub.GetUInt16(coverage + 2);
            for (int i = 0; i < count; i++)
            {
                // Format 1 lists 2-byte glyph ids. Any other format is read as 6-byte range
                // records holding the start and end glyph; the third field of each record is not
                // read.
                if (gsub.GetUInt16(coverage) == 1)
                {
                    glyphs.Add(gsub.GetUInt16(coverage + 4 + 2 * i));
                }
                else
                {
                    int range = coverage + 4 + 6 * i;
                    // Each range adds every glyph from start to end inclusive; for example, 10..12
                    // adds 10, 11 and 12. g is a uint, so an end of 0xFFFF still lets the loop
                    // finish.
                    for (uint g = gsub.GetUInt16(range); g <= gsub.GetUInt16(range + 2); g++)
                    {
                        glyphs.Add(g);
                    }
                }
            }

            // Position i in glyphs is the coverage index. With format 1, glyph 100 and a delta of
            // 0xFFFE give (100 + 0xFFFE) & 0xFFFF = 98, so the delta acts as a signed 16-bit
            // value. Format 2 reads the i-th 2-byte entry from sub + 6.
            for (int i = 0; i < glyphs.Count; i++)
            {
                // format 1 はグリフ番号に差分を足す、format 2 は置換先の配列
                uint dest = (format == 1) ?
                    (uint)((glyphs[i] + gsub.GetUInt16(sub + 4)) & 0xFFFF) :
                    gsub.GetUInt16(sub + 6 + 2 * i);
                // 先に適用されるLookupを優先
                if (!_vertlayout.ContainsKey(glyphs[i]))
                {
                    _vertlayout.Add(glyphs[i], dest);
                }
            }
        }

        /// <summary>
        /// 縦置き変換テーブル
        /// </summary>
        /// <returns>横書きグリフ番号から縦書きグリフ番号への対応</returns>
        public Dictionary<uint, uint> GetVertLayoutTable()
        {
            // Returns the instance's own dictionary, so changes made by the caller change this
            // object's table.
            return _vertlayout;
        }

        /// <summary>
        /// Stays empty when the font has no GSUB table or no 'vert' single substitutions.
        /// </summary>
        private Dictionary<uint, uint> _vertlayout = new Dictionary<uint, uint>();
    }
}
