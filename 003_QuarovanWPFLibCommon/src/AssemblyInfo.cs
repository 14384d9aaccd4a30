using System.Reflection;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// プラグインアセンブリの情報
    /// </summary>
    public class AssemblyInfo
    {
        public AssemblyInfo()
        {

        }

        public string GetNameSpace(CreateType type)
        {
            switch (type)
            {
                case CreateType.None:
                    return string.Empty;
                case CreateType.Model:
                    return ModelNameSpace;

                case CreateType.ViewModel:
                    return ViewModelNameSpace;

                case CreateType.View:
                    return ViewNameSpace;

                case CreateType.Control:
                    return ControlNameSpace;

                case CreateType.Effect:
                    return EffectNameSpace;

                case CreateType.Animation:
                    return AnimationNameSpace;

                default:
                    throw new BasicException(BasicErrorCode.ParamaterValueIsNotSupport, type.ToString(), this.GetType());
            }
        }

        /// <summary>
        /// シェアードアセンブリの名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// シェアードアセンブリ
        /// </summary>
        public Assembly TargetAssembly { get; set; }

        /// <summary>
        /// モデルの使う名前空間
        /// </summary>
        public string ModelNameSpace { get; set; }

        /// <summary>
        /// 論理モデルで使うの名前空間
        /// </summary>
        public string ViewModelNameSpace { get; set; }

        /// <summary>
        /// ビューで使う名前空間
        /// </summary>
        public string ViewNameSpace { get; set; }

        /// <summary>
        /// 操作用のコントロールで使う名前空間
        /// </summary>
        public string ControlNameSpace { get; set; }

        /// <summary>
        /// シェーダー（エフェクト）で使う名前空間
        /// </summary>
        public string EffectNameSpace { get; set; }

        /// <summary>
        /// アニメーションで使う名前空間
        /// </summary>
        public string AnimationNameSpace { get; set; }
    }
}
