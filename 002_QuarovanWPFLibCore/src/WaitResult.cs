/*
 * Outcomes of an audio wait and raw wait return codes; WAIT_EVENT is a uint, so the all-ones
 * WAIT_FAILED value fits.
 */
namespace Quarovan.WPFLibCore {
    public enum WaitResult {
        AudioWaitSuccess,
        AudioWaitTimeOut,
        AudioWaitError,
    }

    /// <summary>
    /// Return values of Win32.WaitForSingleObject.
    /// </summary>
    public enum WAIT_EVENT : uint {
        WAIT_OBJECT_0 = 0x00000000,
        WAIT_TIMEOUT = 0x00000102,
        WAIT_FAILED = 0xFFFFFFFF,
    }
}
