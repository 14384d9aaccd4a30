/*
 * Owns one native resource pointer, starting at IntPtr.Zero, and frees it through the standard
 * dispose pattern. Dispose() and the finalizer both end in InnerFree; Dispose() then calls
 * GC.SuppressFinalize so the finalizer does not free it a second time.
 */
using System;
using System.Runtime.InteropServices;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public partial class CD2DResource : IDisposable
    {
        IntPtr m_pMyResource;
        public CD2DResource()
        {
            m_pMyResource = IntPtr.Zero;
        }


        private void InnerDispose()
        {
            InnerFree();
        }

        /// <summary>
        /// Release runs while m_pMyResource still holds the old pointer; storing first would lose
        /// it.
        /// </summary>
        public void SetResource(IntPtr pResource)
        {
            Release();
            m_pMyResource = pResource;
        }

        /// <summary>
        /// Wraps a raw COM pointer in an IntPtr, keeping the same release-then-store order.
        /// </summary>
        unsafe public void SetResource(IUnknown* pResource)
        {
            Release();
            m_pMyResource = new IntPtr(pResource);
        }

        public IntPtr Resource
        {
            get { return m_pMyResource; }
        }

        ~CD2DResource()
        {
            Dispose(false);
        }

        #region => IDispose <=
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            if (disposing)
            {
                // Managed Resouces Free!
                InnerDispose();
            }
            else
            {
                // Unmanaged Resouces Free!
                InnerFree();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
