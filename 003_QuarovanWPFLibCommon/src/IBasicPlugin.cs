using System.Reflection;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// プラグインの基本インターフェイス
    /// </summary>
    public interface IBasicPlugin
    {
        /// <summary>
        /// プラグインを含むアセンブリ
        /// </summary>
        Assembly Asm { get; set; }

        /// <summary>
        /// プラグインの機能説明
        /// </summary>
        string Info { get; }

        /// <summary>
        /// プラグインの名前
        /// </summary>
        string Name { get; }

        /// <summary>
        /// プラグインのパラメータ
        /// </summary>
        object[] Params { get; }
    }
}
