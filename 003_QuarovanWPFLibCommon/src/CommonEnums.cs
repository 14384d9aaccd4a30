/*
 * Shared enums for error codes, the kind of type to create, path segment kinds, how saved elements
 * are instantiated on load, and stretch styles. No member has an explicit value, so each is
 * numbered from 0 in declaration order. Inserting a member shifts the numbers of those after it
 * wherever the numbers are stored.
 */
namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 基本部品のエラーコード
    /// </summary>
    public enum BasicErrorCode
    {
        NullReference,
        ParameterIsNull,
        WrongNumOfArguments,
        ParamaterValueIsNotSupport,
        FailedToExecute,
    }

    /// <summary>
    /// 生成する型の種類(名前空間の選択に使う)
    /// </summary>
    public enum CreateType
    {
        /// <summary>
        /// None is 0 and so the value of an unset CreateType.
        /// </summary>
        None,
        Model,
        ViewModel,
        View,
        Control,
        Effect,
        Animation,
    }

    /// <summary>
    /// パス要素の種類
    /// </summary>
    public enum GeometryType
    {
        Move,
        Line,
        HorzLine,
        VertLine,
        CBezier,
        QBezier,
        SBezier,
        TBezier,
        Arc,
        Close,
    }

    /// <summary>
    /// 保存要素のインスタンス処理
    /// </summary>
    public enum InstanceHandling
    {
        /// <summary>
        /// 値として保存
        /// </summary>
        None,
        /// <summary>
        /// 既存のインスタンスに読み込む
        /// </summary>
        StoredExistObject,
        /// <summary>
        /// インスタンスを生成して読み込む
        /// </summary>
        StoredCreateObject,
    }

    /// <summary>
    /// 縦横比の合わせ方
    /// </summary>
    public enum StretchStyle
    {
        /// <summary>
        /// Auto is 0 and so the value of an unset StretchStyle.
        /// </summary>
        Auto,
        AutoFill,
        AspectIgnore,
        PriorityWidth,
        PriorityHeight,
        PriorityWidthWithRect,
        PriorityHeightWithRect,
    }
}
