namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 型の名前空間を登録するプラグイン
    /// </summary>
    public interface IQuarovanPlugin : IBasicPlugin
    {
        /// <summary>
        /// プラグインアセンブリの情報
        /// </summary>
        AssemblyInfo AsmInfo { get; }
    }
}
