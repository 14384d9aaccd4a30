/*
 * Wraps the ole32 calls CoInitializeEx and CoUninitialize as static methods, so managed callers
 * can join the multithreaded COM apartment and later leave it; each successful initialize should
 * be matched by one CoUninitialize on the same thread.
 */
using System;
using System.Runtime.InteropServices;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CComInitialized
    {
        [DllImport("ole32.dll", EntryPoint = "CoInitializeEx")]
        private static extern int NativeCoInitializeEx(IntPtr pvReserved, uint dwCoInit);

        [DllImport("ole32.dll", EntryPoint = "CoUninitialize")]
        private static extern void NativeCoUninitialize();

        unsafe public static void CoIntilizeMultiThread()
        {   
            // COINIT_MULTITHREADED
            NativeCoInitializeEx(IntPtr.Zero, 0u);
        }

        public static void CoUninitialize()
        {
            NativeCoUninitialize();
        }
    }
}
