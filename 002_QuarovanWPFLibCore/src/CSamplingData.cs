/*
 * Gives sampling data its own type over CD2DResource's native pointer handling and disposal.
 */
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CSamplingData : CD2DResource
    {
    }
}
