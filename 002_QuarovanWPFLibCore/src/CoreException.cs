/*
 * Turns core error codes and native exception details into a thrown CoreException, always passing
 * 0 as the first base argument and the code as an int. ThrowExceptionReal and RethrowException
 * never return normally: they convert the native strings, use the code's enum name as the message
 * and throw.
 */
using System;
using Quarovan.MFCommon;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    [Serializable]
    partial class CoreException : CommonException
    {
        public CoreException(CoreErrorCode code, int errorcode, String append, String message, String targetclass)
            : base(0, (int)code, errorcode, append, message, targetclass)
        {
        }

        public static unsafe void ThrowExceptionNoReg(CoreErrorCode code, char* append, char* targetclass, char* pParam)
        {
            ThrowExceptionReal(code, append, targetclass, pParam, 0);
        }

        /// <summary>
        /// Forwards with 0 as the error code.
        /// </summary>
        public static unsafe void ThrowExceptionNoReg(CoreErrorCode code, char* append, char* targetclass)
        {
            ThrowExceptionReal(code, append, targetclass, 0);
        }

        public static unsafe void ThrowExceptionReal(CoreErrorCode code, char* append, char* targetclass, int hr)
        {
            String strAppend = new String(append);
            String strTargetClass = new String(targetclass);
            // An enum value without a named member gives its number as the message, e.g. "42".
            String message = code.ToString();

            throw new CoreException(code, hr, strAppend, message, strTargetClass);
        }

        /// <summary>
        /// Carries the native exception's append text, DLL name and error code over to the managed
        /// exception.
        /// </summary>
        public static unsafe void RethrowException(CoreErrorCode code, CMFCommonException* exception)
        {
            String strAppend = new String(exception->GetAppendSpace());
            String strTargetClass = new String(exception->GetDllName());
            String message = code.ToString();

            throw new CoreException(code, exception->GetErrorCode(), strAppend, message, strTargetClass);
        }
    }
}
