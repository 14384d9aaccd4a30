namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// 例外の記録実行
    /// </summary>
    /// <param name="exception">発生した例外</param>
    /// <param name="message">記録内容</param>
    public delegate bool RaiseReportDelegate(CommonException exception, string message);
}
