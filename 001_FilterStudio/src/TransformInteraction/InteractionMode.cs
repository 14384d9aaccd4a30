/*
 * Tells which transform the current drag applies; None means no drag.
 */
namespace FilterStudio.TransformInteraction
{
    /// <summary>
    /// TransformInteractionControlのドラッグ中の操作
    /// </summary>
    public enum InteractionMode
    {
        None,
        Translating,
        Rotating,
        Scaling,
    }
}
