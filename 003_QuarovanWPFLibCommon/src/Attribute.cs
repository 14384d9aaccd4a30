/*
 * Declares the property attributes that tell the reflection-based XML writer and readers which
 * properties to store. Each one carries a converter type, an InstanceHandling mode and a type to
 * create when the stored element names none.
 */
using System; 

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// セーブ・ロード用の属性をもったプロパティの属性基底クラス
    /// </summary>
    public class SavedAttributeBase : Attribute
    {
        /// <summary>
        /// When an element is read or written, Converter is used only if Handling is None.
        /// Otherwise the property becomes a nested element, and DefaultCreate is the fallback type
        /// when an instance must be created.
        /// </summary>
        public SavedAttributeBase(Type converter, InstanceHandling handling, Type create )
        {
            Converter = converter;
            Handling = handling;
            DefaultCreate = create;
        }

        /// <summary>
        /// 要素の変換クラス
        /// タイプがない場合は自分自身
        /// </summary>
        public Type Converter
        {
            get;
            private set;
        }

        /// <summary>
        /// 要素のインスタンス処理オプション
        /// </summary>
        public InstanceHandling Handling
        {
            get;
            private set;
        }

        /// <summary>
        /// プロパティの元がnullの場合に生成するデフォルトクラス
        /// </summary>
        public Type DefaultCreate
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Document保存データ用のプロパティ属性情報クラス
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SavedAttribute : SavedAttributeBase
    {
        /// <summary>
        /// Handling None means the value is stored as element text, taken from ToString or from the
        /// converter's ConvertBack.
        /// </summary>
        public SavedAttribute() : base(null, InstanceHandling.None, null)
        {
        }

        public SavedAttribute(Type converter) : base(converter, InstanceHandling.None, null)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SavedElementAttribute : SavedAttributeBase
    {
        public SavedElementAttribute()
            : base(null, InstanceHandling.StoredExistObject, null)
        {
        }

        /// <summary>
        /// true creates a new instance on read from TargetClass or DefaultCreate. false reads into
        /// the instance the property already holds.
        /// </summary>
        public SavedElementAttribute( bool iscreate )
            : base(null, iscreate ? InstanceHandling.StoredCreateObject : InstanceHandling.StoredExistObject, null)
        {
        }

        public SavedElementAttribute(Type create)
            : base(null, InstanceHandling.StoredCreateObject, create)
        {
        }
    }
}
