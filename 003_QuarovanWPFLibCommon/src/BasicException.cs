using System;

using System.Runtime.Serialization;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 基本部品で利用される例外
    /// </summary>
    [Serializable]
    public class BasicException : CommonException
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected BasicException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BasicException()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BasicException(string str) : base(str)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BasicException(string str, Exception exception) :
            base(str, exception)
        {
        }

        /// <summary>
        /// series の約束事による
        /// </summary>
        /// <param name="info">serializationInfo</param>
        /// <param name="context">context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The class adds no state of its own, so only the base data is serialized. The
            // BasicErrorCode constructor passes Code 0, puts the enum value in ExtCode and uses
            // the enum name as the message.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="append">追加情報</param>
        /// <param name="mytype">問題が発生したクラス</param>
        public BasicException(BasicErrorCode code, string append, Type mytype) : 
            base(0, (int)code, append, code.ToString(), TypeCheckNonNull(mytype))
        {
        }
    }
}
