namespace Quarovan.WPFLibCore {
    /// <summary>
    /// Error codes of this layer; CoreException reports the name of the code as its message.
    /// </summary>
    public enum CoreErrorCode {
    }
}
