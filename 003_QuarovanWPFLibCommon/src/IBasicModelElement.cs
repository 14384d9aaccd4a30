using System.Collections.Generic;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 属性を持つモデル要素
    /// </summary>
    public interface IBasicModelElement
    {
        /// <summary>
        /// 要素名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 属性一覧
        /// </summary>
        IEnumerable<IAttribute> Attributes { get; }
    }
}
