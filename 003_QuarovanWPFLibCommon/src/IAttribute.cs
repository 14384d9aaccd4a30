namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// モデル要素の属性
    /// </summary>
    public interface IAttribute
    {
        /// <summary>
        /// 属性名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 値が設定されているならtrue
        /// </summary>
        bool IsDefined { get; }

        /// <summary>
        /// 値
        /// </summary>
        object TargetObject { get; set; }

        /// <summary>
        /// 値の文字列表現
        /// </summary>
        string TargetString { get; }
    }
}
