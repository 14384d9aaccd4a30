// Stand-in for two namespaces of the maker's other libraries that CD2DWrapper.cs and SamplingFrame.cs import without using a type from them.
namespace Quarovan.Shared {
}

namespace Quarovan.WPFLib.TL.Common {
}
