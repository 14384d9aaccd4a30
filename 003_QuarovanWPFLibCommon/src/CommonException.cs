/*
 * Defines an InvalidOperationException that also carries an internal code, an external code, a
 * hex-printed inner error code, location text (Append) and the name of the class where the problem
 * arose. ToString folds all of these and the stack trace into one CRLF-separated text. Report and
 * ReportAsync hand that text, with the exception itself, to the static RaiseReportDelegateFunc.
 * When the static UIDispatcher is set, the hand-off runs on that dispatcher's thread. Both statics
 * are shared by every instance and must be set before reporting; if no delegate is registered,
 * reporting does nothing.
 */
using System;

using System.Runtime.Serialization;
using System.Windows.Threading;
using System.Windows;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 共通例外のバイス
    /// </summary>
    [Serializable]
    public class CommonException : InvalidOperationException
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonException()
        {
            // InnerErrorCode, Append and TargetClass keep their defaults (0, null, null);
            // string.Format in ToString prints the null strings as empty.
            Code = 0;
            ExtCode = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected CommonException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // The extra properties are not read from info, and GetObjectData does not write them,
            // so after a serialization round trip Code and ExtCode are 0 and the strings are null.
            Code = 0;
            ExtCode = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonException(string str) : base(str)
        {
            Code = 0;
            ExtCode = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonException(string str, Exception exception) :
            base(str, exception)
        {
            Code = 0;
            ExtCode = 0;
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">内部コード</param>
        /// <param name="ext">外部コード</param>
        /// <param name="append">問題が発生した場所の情報</param>
        /// <param name="message">コンソールに出力する情報</param>
        /// <param name="target">問題が発生したクラスの情報</param>
        public CommonException(int code, int ext, string append, string message, string target) : base(message)
        {
            // message becomes the base Message. This overload and the one with an exception but no
            // errorcode always set InnerErrorCode to 0.
            Code = code;
            ExtCode = ext;
            InnerErrorCode = 0;
            Append = append;
            TargetClass = target;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">内部コード</param>
        /// <param name="ext">外部コード</param>
        /// <param name="errorcode">内部エラーコード</param>
        /// <param name="append">問題が発生した場所の情報</param>
        /// <param name="message">コンソールに出力する情報</param>
        /// <param name="target">問題が発生したクラスの情報</param>
        public CommonException(int code, int ext, int errorcode, string append, string message, string target) : base(message)
        {
            // Same as the overload above, except that the caller supplies InnerErrorCode.
            Code = code;
            ExtCode = ext;
            InnerErrorCode = errorcode;
            Append = append;
            TargetClass = target;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">内部コード</param>
        /// <param name="ext">外部コード</param>
        /// <param name="append">問題が発生した場所の情報</param>
        /// <param name="message">コンソールに出力する情報</param>
        /// <param name="target">問題が発生したクラスの情報</param>
        /// <param name="exception">例外クラスのインスタンス</param>
        public CommonException(int code, int ext, string append, string message, string target, Exception exception) :
            base(message, exception)
        {
            // The inner exception goes to the base class, where it becomes InnerException; the
            // other fields match the overload without it.
            Code = code;
            ExtCode = ext;
            InnerErrorCode = 0;
            Append = append;
            TargetClass = target;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">内部コード</param>
        /// <param name="ext">外部コード</param>
        /// <param name="errorcode">内部エラーコード</param>
        /// <param name="append">問題が発生した場所の情報</param>
        /// <param name="message">コンソールに出力する情報</param>
        /// <param name="target">問題が発生したクラスの情報</param>
        /// <param name="exception">例外クラスのインスタンス</param>
        public CommonException(int code, int ext, int errorcode, string append, string message, string target, Exception exception) :
            base(message, exception)
        {
            Code = code;
            ExtCode = ext;
            InnerErrorCode = errorcode;
            Append = append;
            TargetClass = target;
        }

        /// <summary>
        /// series の約束事による
        /// </summary>
        /// <param name="info">serializationInfo</param>
        /// <param name="context">context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check comes before the base call, so a null info fails here with the
            // parameter name "info".
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Type がNULL だった場合の対応
        /// </summary>
        /// <param name="mytype">引数の型</param>
        /// <returns>型のフルネーム、NULL だった場合の文字列</returns>
        protected static string TypeCheckNonNull(Type mytype)
        {
            // Gives subclasses a non-null class name for the target argument; BasicException
            // passes its result as TargetClass.
            if (mytype == null)
            {
                return "(null)";
            }
            return mytype.FullName;
        }

        /// <summary>
        /// 記録実行
        /// </summary>
        public static RaiseReportDelegate RaiseReportDelegateFunc { get; set; }

        /// <summary>
        /// UI ディスパッチャー
        /// </summary>
        public static Dispatcher UIDispatcher { get; set; }

        /// <summary>
        /// _thislock guards _reportable, which stays true until a ReportLock call claims it.
        /// </summary>
        private static object _thislock = new object();
        private static bool _reportable = true;
        /// <summary>
        /// 同時発生を抑止する
        /// </summary>
        private static bool ReportLock()
        {
            // Test-and-set under _thislock: the first caller sees true, flips the flag and gets
            // true. Every later caller gets false until ReportUnLock restores it.
            lock (_thislock)
            {
                if (!_reportable)
                {
                    return false;
                }
                _reportable = false;
                return true;
            }
        }

        /// <summary>
        /// ロックを解除する
        /// </summary>
        private static void ReportUnLock()
        {
            lock (_thislock)
            {
                _reportable = true;
            }
        }

        /// <summary>
        /// 例外内容
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Code and ExtCode print as decimal, InnerErrorCode as uppercase hex, so 255 prints as
            // "0xFF". StackTrace is null for an exception that was never thrown, which prints as
            // empty.
            string ret = string.Format(
                "内部コード={0:D}\r\n" + 
                "外部コード={1:D}\r\n" +
                "エラーコード=0x{2:X}\r\n" +
                "実体クラス={3}\r\n" +
                "例外内容={4}\r\n" +
                "追加情報={5}\r\n" +
                "スタックトレース\r\n{6}",
                Code, ExtCode, InnerErrorCode, TargetClass, this.Message, Append,
                this.StackTrace);

            return ret;
        }

        /// <summary>
        /// 同期的に失敗内容を記録する。
        /// UIDispatcher がNULL の場合はそのままDoReport を呼び出す。
        /// UIDispatcher が指定された場合は、そのスレッドでDoReport が実行されるように同期実行の形で呼び出す。
        /// </summary>
        public virtual void Report()
        {
            // The text is built on the calling thread before any marshalling, so the UI thread
            // only receives the finished string.
            string str = ToString();
            if (UIDispatcher == null)
            {
                DoReport(str);
                return;
            }

            // CurrentDispatcher belongs to the calling thread. When that is already the UI thread,
            // DoReport is called directly instead of going through the dispatcher.
            var c = Dispatcher.CurrentDispatcher;
            if (object.ReferenceEquals(c, UIDispatcher))
            {
                DoReport(str);
                return;
            }

            var df = new ReportFunc(DoReport);
            // Invoke blocks the caller until DoReport has finished on the UI thread; Send is the
            // highest dispatcher priority.
            UIDispatcher.Invoke(df, DispatcherPriority.Send, str);
        }

        /// <summary>
        /// 非同期で失敗内容を記録する
        /// UIDispatcher がNULL の場合はそのままDoReport を呼び出す。
        /// UIDispatcher が指定された場合は、そのスレッドでDoReport が実行されるように非同期実行の形で呼び出す。
        /// </summary>
        public virtual void ReportAsync()
        {
            // Unlike Report, there is no same-thread check: with a dispatcher set, DoReport is
            // always queued, even when called from the UI thread. With no dispatcher it runs at
            // once on the caller's thread.
            string str = ToString();
            if (UIDispatcher == null)
            {
                DoReport(str);
                return;
            }

            var df = new ReportFunc(DoReport);
            // BeginInvoke returns immediately; the report runs later on the UI thread, and this
            // method does not wait for it.
            UIDispatcher.BeginInvoke(df, DispatcherPriority.Send, str);
        }

        /// <summary>
        /// 登録された関数を使って失敗内容を記録する。
        /// </summary>
        /// <param name="message"></param>
        public void DoReport(string message)
        {
            // The registered function receives both this exception and the formatted text.
            if (RaiseReportDelegateFunc != null)
            {
                RaiseReportDelegateFunc(this, message);
            }
        }

        #region プロパティ
        /// <summary>
        /// 例外内容(内部コード)
        /// </summary>
        public int Code { get; private set; }

        /// <summary>
        /// 例外内容(外部コード)
        /// </summary>
        public int ExtCode { get; private set; }

        /// <summary>
        /// 例外内容(エラーコード)
        /// </summary>
        public int InnerErrorCode { get; private set; }

        /// <summary>
        /// 例外内容(追加情報)
        /// </summary>
        public string Append { get; private set; }

        /// <summary>
        /// 例外内容(実体クラス名)
        /// </summary>
        public string TargetClass { get; private set; }
        #endregion

        /// <summary>
        /// A typed single-string delegate lets Invoke and BeginInvoke pass str through as
        /// DoReport's argument.
        /// </summary>
        private delegate void ReportFunc(string message);
    }
}
