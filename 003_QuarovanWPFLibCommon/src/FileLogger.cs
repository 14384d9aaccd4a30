using System;
using System.Text;

using System.IO;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 文字列ログクラス
    /// </summary>
    public class FileLogger : LogBase
    {
        private StreamWriter _mywriter;

        /// <summary>
        /// Dispose用の内部関数
        /// </summary>
        /// <param name="disposing">Dispose中か</param>
        protected override void Dispose(bool disposing)
        {
            // The writer is released only on an explicit Dispose; on the finalizer path it is left
            // to its own finalization.
            if (disposing && _mywriter != null)
            {
                _mywriter.Dispose();
                _mywriter = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileLogger()
        {
        }

        /// <summary>
        /// 初期化関数
        /// </summary>
        /// <param name="filename">対象ファイル</param>
        public void Initialize(string filename)
        {
            // false overwrites any existing file. Until this succeeds, IsLogging is false and
            // Logging does nothing.
            _mywriter = new StreamWriter(filename, false, Encoding.UTF8);
        }

        /// <summary>
        /// ログ実行
        /// </summary>
        /// <param name="message">メッセージ</param>
        public override void Logging(string message)
        {
            // IsLogging takes the same lock again inside; Monitor locks are reentrant, so this
            // does not block.
            lock (LogBase.MyLock)
            {
                if (!this.IsLogging)
                {
                    return;
                }
                // Local time of day only, no date, e.g. "14:05:09 / message".
                _mywriter.Write(DateTime.Now.ToString("HH:mm:ss") + " / ");
                _mywriter.WriteLine(message);
                // Flushing every line keeps the file complete if the process dies, at the cost of
                // one write per call.
                _mywriter.Flush();
            }
        }

        /// <summary>
        /// ログ終了
        /// </summary>
        public override void Close()
        {
            lock (LogBase.MyLock)
            {
                // A second Close, or a Close before Initialize, returns here as a no-op.
                if (!this.IsLogging)
                {
                    return;
                }
                // After this IsLogging is false and further messages are ignored until Initialize
                // is called again.
                _mywriter.Close();
                _mywriter.Dispose();
                _mywriter = null;
            }
        }

        /// <summary>
        /// ログ中
        /// </summary>
        public override bool IsLogging
        {
            get
            {
                bool ret;
                lock (LogBase.MyLock)
                {
                    ret = (_mywriter != null);
                }
                return ret;
            }
        }
    }

    /// <summary>
    /// Logging 用
    /// </summary>
    public static class ezLogging
    {
        private static FileLogger _mylogger;

        /// <summary>
        /// 初期化関数
        /// </summary>
        /// <param name="filename">対象ファイル</param>
        public static void Initialize(string filename)
        {
            // An earlier logger's file is closed first. The logger is assigned before its file is
            // opened, so if opening throws, a logger without a writer remains and Logging is a no-op.
            Close();
            _mylogger = new FileLogger();
            _mylogger.Initialize(filename);
        }

        /// <summary>
        /// ログ実行
        /// </summary>
        /// <param name="message">メッセージ</param>
        public static void Logging(string message)
        {
            // Messages sent before Initialize or after Close are dropped.
            var logger = _mylogger;
            if (logger != null)
            {
                logger.Logging(message);
            }
        }

        /// <summary>
        /// 処理を終了させる
        /// </summary>
        public static void Close()
        {
            if (_mylogger != null)
            {
                _mylogger.Close();
                // Cleared so a later Initialize starts from a new logger.
                _mylogger = null;
            }
        }
    }
}
