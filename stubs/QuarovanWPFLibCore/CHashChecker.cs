// Stand-in for the licence check: it refuses every key.
namespace Quarovan.WPFLibCore
{
    public partial class CHashChecker
    {
        /// <summary>
        /// -1 for every header and key: no key is accepted.
        /// </summary>
        public static long CompareHashKey(string header, string key)
        {
            return -1;
        }
    }
}
