namespace Quarovan.WPFLibCore {
    /// <summary>
    /// One entry of the frame table of a trimmed frame animation (CFrameAnimationHandler).
    /// </summary>
    public struct FrameInfo {
    }
}
