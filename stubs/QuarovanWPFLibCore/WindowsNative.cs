// Stand-in for the Windows SDK types (SIZE, IUnknown, ID3D10Texture2D), the kernel32 events and the C++/CLI memory helpers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

public struct tagSIZE {
    public int cx;
    public int cy;
}

public struct IUnknown {
}

/// <summary>
/// A texture of the stand-in renderer: a reference count and a size, no pixels.
/// </summary>
public unsafe struct ID3D10Texture2D {
    private int m_RefCount;
    private int m_Width;
    private int m_Height;

    /// <summary>
    /// Starts with one reference, owned by the caller.
    /// </summary>
    public static ID3D10Texture2D* Create(int sx, int sy) {
        ID3D10Texture2D* p = (ID3D10Texture2D*)Quarovan.WPFLibCore.FileLibWrapper.@new(sizeof(ID3D10Texture2D)).ToPointer();
        p->m_RefCount = 1;
        p->m_Width = sx;
        p->m_Height = sy;
        return p;
    }

    public uint AddRef() {
        return (uint)++m_RefCount;
    }

    /// <summary>
    /// The memory is freed with the last reference.
    /// </summary>
    public uint Release() {
        uint count = (uint)--m_RefCount;
        if (count == 0) {
            fixed (ID3D10Texture2D* p = &this) {
                Quarovan.WPFLibCore.FileLibWrapper.delete(p);
            }
        }
        return count;
    }

    public int Width { get { return m_Width; } }
    public int Height { get { return m_Height; } }
}

namespace Quarovan.WPFLibCore {
    /// <summary>
    /// Events kept in a handle table of managed wait handles, so they also work outside Windows.
    /// </summary>
    public static class Win32 {
        private static readonly Dictionary<long, EventWaitHandle> s_Events = new Dictionary<long, EventWaitHandle>();
        private static long s_NextHandle = 0;

        public static unsafe void* CreateEvent(void* lpEventAttributes, bool bManualReset, bool bInitialState, char* lpName) {
            EventWaitHandle ev = new EventWaitHandle(bInitialState, bManualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset);
            lock (s_Events) {
                s_NextHandle++;
                s_Events.Add(s_NextHandle, ev);
                return new IntPtr(s_NextHandle).ToPointer();
            }
        }

        public static unsafe uint WaitForSingleObject(void* hHandle, uint dwMilliseconds) {
            EventWaitHandle ev;
            lock (s_Events) {
                s_Events.TryGetValue(new IntPtr(hHandle).ToInt64(), out ev);
            }
            if (ev == null) {
                return (uint)WAIT_EVENT.WAIT_FAILED;
            }
            // INFINITE (0xFFFFFFFF) becomes -1, which WaitOne also takes as infinite.
            return ev.WaitOne((int)dwMilliseconds) ? (uint)WAIT_EVENT.WAIT_OBJECT_0 : (uint)WAIT_EVENT.WAIT_TIMEOUT;
        }

        public static unsafe bool CloseHandle(void* hHandle) {
            EventWaitHandle ev;
            lock (s_Events) {
                long key = new IntPtr(hHandle).ToInt64();
                if (!s_Events.TryGetValue(key, out ev)) {
                    return false;
                }
                s_Events.Remove(key);
            }
            ev.Close();
            return true;
        }
    }

    /// <summary>
    /// Native operator new/delete and the constructor/destructor thunks of the C++/CLI layer.
    /// </summary>
    public static class FileLibWrapper {
        public static IntPtr @new(int size) {
            return Marshal.AllocHGlobal(size);
        }

        public static unsafe void delete(void* p) {
            Marshal.FreeHGlobal(new IntPtr(p));
        }

        public static unsafe Quarovan.MFCommon.CClockHandler* _from_CClockHandler(Quarovan.MFCommon.CClockHandler* p) {
            *p = new Quarovan.MFCommon.CClockHandler();
            return p;
        }

        public static unsafe void _final(Quarovan.MFCommon.CClockHandler* p) {
        }
    }

    public static class DesignMemory {
        public static unsafe void Free(char* p) {
            Marshal.FreeHGlobal(new IntPtr(p));
        }

        public static unsafe void CLIDeleteNew(FrameInfo* p, int count) {
            Marshal.FreeHGlobal(new IntPtr(p));
        }
    }
}
