/*
 * Resolves file paths and classifies files by extension. A path prefixed with '?' resolves against
 * the running executable's directory; other relative paths resolve against a shared base directory
 * set by SetCurrentPath, or the process current directory until one is set. The base directory is
 * a static field that is read and written only under one lock object.
 */
using System; 
using System.IO; 

namespace Quarovan.WPFLib.Common
{
    public static class PathSupport
    {
        static private string _currentpath = null;

        /// <summary>
        /// フルパスを取得
        /// </summary>
        /// <param name="path">存在するファイルのパス</param>
        /// <returns>ファイルのフルパス</returns>
        /// <exception cref="ArgumentException"></exception>
        /// <seealso cref="System.IO.Path.GetFullPath"/>
        public static string GetFullPath(string path)
        {
            // Null or empty input is returned unchanged rather than throwing.
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            // '?'で始まっていたら実行ファイルからの相対アクセス
            if (path[0] == '?')
            {
                // Example: with the entry assembly at C:\app\tool.exe, "?res\icon.png" becomes
                // C:\app\res\icon.png.
                string localpath = path.Substring(1);
                if( Path.IsPathRooted(path) )
                {
                    return path;
                }

                // 通常regsvr32でデラゲートインスタンスが登録されてる場合
                // BaseDirectoryは実行タイミングで
                // regsvr32が実行されているディレクトリになってしまい、
                // カレントディレクトリにあるリソースファイルにアクセスできない
                // configファイルで起動ディレクトリを設定した時は取得できているかもしれず

                var path2 = System.Reflection.Assembly.GetEntryAssembly()?.Location;
                // GetEntryAssembly can return null when the process was not started from a managed
                // executable, and the path then resolves against the process current directory.
                if (!string.IsNullOrEmpty(path2))
                {
                    path2 = System.IO.Path.GetDirectoryName(path2);
                    var combinepath = Path.Combine(path2, localpath);
                    return Path.GetFullPath(combinepath);
                }

                return Path.GetFullPath(localpath);
            }

            lock (_thislock)
            {
                // Rooted paths are returned as given, without normalisation.
                if (Path.IsPathRooted(path))
                {
                    return path;
                }

                // Example: after SetCurrentPath(@"C:\docs\a.xml"), "img\b.png" resolves to
                // C:\docs\img\b.png.
                if (_currentpath != null) {

                    // 絶対パスじゃなかったら自分のパスからの相対パスを試す
                    var combinepath = Path.Combine(_currentpath, path);
                    return Path.GetFullPath(combinepath);

                } else {

                    // 絶対パスじゃなかったらカレントディレクトリからの相対パスを試す
                    return Path.GetFullPath(path);
                }
            }
        }

        /// <summary>
        /// ファイルの存在を調べる
        /// </summary>
        /// <param name="path">ファイル名</param>
        /// <returns>true=存在する</returns>
        public static bool Exist(string path)
        {
             // Goes through GetFullPath, so the '?' prefix and the stored base directory apply
             // here too.
             var filename = GetFullPath(path);
            return System.IO.File.Exists(filename);
        }

        /// <summary>
        /// ファイルのディレクトリパスをInitDirectoryとして設定して、相対パス処理を可能にする
        /// </summary>
        /// <param name="path"></param>
        public static void SetCurrentPath( string path )
        {
            lock (_thislock)
            {
                if (!Path.IsPathRooted(path))
                {
                    throw new BasicException(BasicErrorCode.FailedToExecute, "Argument is not FullPath :" + path, typeof(PathSupport) );
                }
                // Only the directory part is kept: "C:\docs\a.xml" stores C:\docs, and a directory
                // path without a trailing separator loses its last segment.
                _currentpath = Path.GetDirectoryName(path);
            }
        }

        static string[] _imageext = { "JPG", "BMP", "JPEG", "JFIF", "GIF", "TIF", "TIFF", "PNG" };

        /// <summary>
        /// 拡張子が画像ファイルか?
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsImageExt( string path )
        {
            // The extension is compared upper-cased and without its dot, so "photo.Jpeg" matches
            // JPEG. A name with no extension yields an empty string and no match.
            var ext = Path.GetExtension(path).TrimStart('.').ToUpper();
            foreach( var l in _imageext )
            {
                if( l == ext)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 拡張子が動画ファイルか?
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>

        public static bool IsMovieExt(string path)
        {
            // Any extension missing from the image list counts, including no extension or ".txt".
            return !IsImageExt(path);
        }

        static object _thislock = new object();
    }
}
