/*
 * Defines error-code enums and an exception that gives each code family its own first argument to
 * CommonException: 0 for BasicErrorCode, 1 for CommonErrors and 2 for FilterErrors. The code's
 * numeric value and its enum name are passed along with it.
 */
using System;

namespace Quarovan.WPFLib.Common.PhotoMovie
{
    public enum CommonErrors
    {
        InvalidParameterType,
    }

    public enum FilterErrors
    {
        InvalidInterpolationParameter,
    }

    /// <summary>
    /// フォトムービー部品で利用される例外
    /// </summary>
    [Serializable]
    public class PhotoMovieException : CommonException
    {
        /// <summary>
        /// mytype is passed through TypeCheckNonNull before the base constructor receives it.
        /// </summary>
        public PhotoMovieException(BasicErrorCode code, string append, Type mytype) :
            base(0, (int)code, append, code.ToString(), TypeCheckNonNull(mytype))
        {
        }

        public PhotoMovieException(CommonErrors code, string append, Type mytype) :
            base(1, (int)code, append, code.ToString(), TypeCheckNonNull(mytype))
        {
        }

        public PhotoMovieException(FilterErrors code, string append, Type mytype) :
            base(2, (int)code, append, code.ToString(), TypeCheckNonNull(mytype))
        {
        }
    }
}
