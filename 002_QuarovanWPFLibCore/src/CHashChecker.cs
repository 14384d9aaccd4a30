/*
 * Declares CHashChecker with only a static unmanaged character pointer field.
 */
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public partial class CHashChecker
    {
        unsafe static char* s_pMyClass;
    }
}
