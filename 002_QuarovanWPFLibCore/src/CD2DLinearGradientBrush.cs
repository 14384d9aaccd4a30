/*
 * Gives a linear gradient brush its own type over CD2DResource's native pointer handling and
 * disposal.
 */
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CD2DLinearGradientBrush : CD2DResource
    {
    }
}
