/*
 * Parses strings such as "[a]1;[b]2" into a key/value dictionary that remembers insertion order.
 * Create builds an instance, then Initialize splits the text on Separator and hands each part to
 * Analyse. Analyse cuts out a key and a value and passes them to Add. Example: splitting on ";["
 * gives "[a]1" and "b]2", which become a=1 and b=2. The first occurrence of a key wins, and
 * subclasses can override Initialize, Analyse and Separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quarovan.WPFLib.Common
{
    /*****************************************************************
     * <Summary>
     * 文字列を解析するために文字列を辞書型に変換する機能
     * </Summary>
     *****************************************************************/
    public class StringDictionary
    {
        /// <summary>
        /// The dictionary gives lookups and the list keeps insertion order; Add is the only place
        /// that updates both, which keeps them in step.
        /// </summary>
        private Dictionary<string, string> _mydic = new Dictionary<string,string>();
        private IList<string> _keys = new List<string>();

        /// <summary>
        /// A shared static array; changing its elements would change the separator of every
        /// instance that still uses it.
        /// </summary>
        static readonly string[] _defaultseparator = new string[] { ";[" };

        /*****************************************************************
         * <Function>
         * <Summary>
         * 生成
         * </Summary>
         * <param name="target">解析対象文字列</param>
         * <returns>生成したインスタンス</returns>
         * </Function>
         *****************************************************************/
        public static StringDictionary Create(string target)
        {
            // Initialize runs only after construction is complete, so a subclass constructor can
            // replace Separator before parsing starts.
            StringDictionary p = new StringDictionary();
            p.Initialize(target);
            return p;
        }

        /*****************************************************************
         * <Function>
         * <Summary>
         * コンストラクタ
         * </Summary>
         * </Function>
         *****************************************************************/
        protected StringDictionary()
        {
            Separator = _defaultseparator;
        }

        /*****************************************************************
         * <Function>
         * <Summary>
         * 初期化
         * 指定文字列をセパレータで区切り、区切り後文字列に対して
         * Analyse()を行う
         * </Summary>
         * <param name="target">解析対象文字列</param>
         * <returns>なし</returns>
         * </Function>
         *****************************************************************/
        protected virtual void Initialize(string target)
        {
            // InitialData keeps the input even when it is null or empty; such input produces an
            // empty dictionary.
            InitialData = target;

            if (string.IsNullOrEmpty(target)) return;

            // Empty parts are kept, but Analyse drops them because they contain no ']'.
            string[] vals = target.Split(Separator, StringSplitOptions.None);

            foreach (string str in vals)
                Analyse(str);
        }

        /*****************************************************************
         * <Function>
         * <Summary>
         * 解析
         * 区切り後文字列をそれぞれ辞書データに変換する
         * </Summary>
         * <param name="part">解析対象文字列</param>
         * <returns>なし</returns>
         * </Function>
         *****************************************************************/
        protected virtual void Analyse(string part)
        {
            // Strips leading '[' characters, so "[[x]y" becomes "x]y". A part made only of '[' is
            // left as it is and then dropped for lacking ']'.
            int i; for(i = 0; i < part.Length; i++){
                if(part[i] != '['){
                    part = part.Substring(i);
                    break;
                }
            }

            // Only the first ']' separates; later ones stay in the value, so "a]b]c" gives key "a"
            // and value "b]c".
            int val = part.IndexOf(']');
            if (val < 0) return;    // 見つからないなら何もしない

            string key = string.Empty;
            // A part that starts with ']' gets the empty string as its key; only the first such
            // part is stored.
            if (val != 0){
                key = part.Substring(0, val).Trim();
            }
            string v = part.Substring(val + 1).Trim();

            Add(key, v);
        }

        /*****************************************************************
         * <Function>
         * <Summary>
         * 辞書データに追加する
         * </Summary>
         * <param name="key">対象キー</param>
         * <param name="value">対象値</param>
         * <returns>追加したならtrue、既に存在するならfalse</returns>
         * </Function>
         *****************************************************************/
        public bool Add(string key, string value)
        {
            // A duplicate key leaves the first value in place and returns false. A null key throws
            // from the dictionary lookup.
            if (Exists(key)) return false;

            _mydic.Add(key, value);
            _keys.Add(key);

            return true;
        }

        /*****************************************************************
         * <Function>
         * <Summary>
         * 格納済みキーを取得する
         * </Summary>
         * <returns>格納順のキー配列</returns>
         * </Function>
         *****************************************************************/
        public string[] GetKeys()
        {
            // Returns a new array in insertion order, so changing it doesn't affect this instance.
            return _keys.ToArray();
        }
        /*****************************************************************
         * <Function>
         * <Summary>
         * キーに対する値を取り出す
         * </Summary>
         * <param name="key">対象キー</param>
         * <returns>キーに対する値、存在しないならnull</returns>
         * </Function>
         *****************************************************************/
        public string GetValue(string key)
        {
            string texts;
            if (_mydic.TryGetValue(key, out texts) == false) {
                // Null also comes back when Add stored a null value, so Exists is the only way to
                // tell a missing key from a stored null.
                return null;
            }
            return texts;
        }
        /*****************************************************************
         * <Function>
         * <Summary>
         * キーが存在しているかどうか判別する
         * </Summary>
         * <param name="key">対象キー</param>
         * <returns>存在しているならtrue</returns>
         * </Function>
         *****************************************************************/
        public bool Exists(string key)
        {
            string texts;
            return _mydic.TryGetValue(key, out texts);
        }

        /*****************************************************************
         * <Property>
         * <Summary>
         * 解析用セパレータ
         * </Summary>
         * </Property>
         *****************************************************************/
        protected string[] Separator { get; set; }
        /*****************************************************************
         * <Property>
         * <Summary>
         * 基礎データ
         * </Summary>
         * </Property>
         *****************************************************************/
        public string InitialData { get; private set; }
    }
}
