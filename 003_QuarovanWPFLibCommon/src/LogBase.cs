using System;

using System.Windows.Threading;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// ログクラスのベース
    /// </summary>
    public abstract class LogBase : IDisposable
    {
        /// <summary>
        /// ログを吐く
        /// </summary>
        /// <param name="message"></param>
        public abstract void Logging(string message);

        /// <summary>
        /// 終了時
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// ログ中
        /// </summary>
        public abstract bool IsLogging { get; }

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LogBase()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~LogBase()
        {
            // The finalizer passes false, so overrides must not touch other managed objects, which
            // may already be finalized.
            Dispose(false);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposeの実装部分
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose の本体
        /// </summary>
        /// <param name="disposing">Dispose中か</param>
        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion  // Dispose

        /// <summary>
        /// ロック用
        /// </summary>
        protected static object MyLock { get; } = new object();
    }
}
