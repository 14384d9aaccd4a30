/*
 * Drives a frame-based animation, tracking the frame range, playback position, duration, frame
 * rate, source size and loop flag. AttachFile and Attach hand a text reader to AttachXML, either
 * from a file together with that file's directory or from an in-memory byte array. A cached
 * DesignTexture and two native buffers are owned here; InnerFree releases all three and resets
 * playback state, while Release leaves the frame table in place. Dispose() and the finalizer both
 * reach InnerFree, and SuppressFinalize stops a second run.
 */
using System;
using System.Runtime.InteropServices;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public partial class CFrameAnimationHandler : IDisposable
    {
        /// <summary>
        /// Native text buffer, freed with DesignMemory.Free and nulled so a second free is skipped.
        /// </summary>
        unsafe char* m_BaseText;
        /// <summary>
        /// Native frame table of m_FrameInfoCount entries; the count is passed back when deleting
        /// it, so the two must stay in step.
        /// </summary>
        unsafe FrameInfo* m_FrameInfo;
        int m_FrameInfoCount;
        
        DesignTexture m_CacheTexture;
        
        /// <summary>
        /// -1 marks no range chosen; InnerFree and Release restore -1.
        /// </summary>
        int m_BeginIndex;
        int m_EndIndex;
        long m_CurrentIndex;
        long m_CurrentPosition;
        long m_Duration;
        long m_FrameCount;
        double m_Framerate;
        int m_SourceWidth;
        int m_SourceHeight;
        bool m_bLoop;
        bool m_bResource;

        unsafe static char* s_pMyClass;

        unsafe public CFrameAnimationHandler()
        {
            m_CacheTexture = null;
            m_BeginIndex = -1;
            m_EndIndex = -1;
            m_CurrentIndex = 0;
            m_CurrentPosition = 0;
            m_FrameCount = 0;
            m_Duration = 0;
            m_Framerate = 0;
            m_SourceWidth = 0;
            m_SourceHeight = 0;
            m_BaseText = null;
            m_bLoop = false;
            m_bResource = false;
            m_FrameInfo = null;
            m_FrameInfoCount = 0;
        }

        private void InnerDispose()
        {
            InnerFree();
        }

        /// <summary>
        /// Each pointer is nulled right after freeing, so calling this again, or Release after it,
        /// frees nothing twice.
        /// </summary>
        private void InnerFree()
        {
            unsafe
            {
                if (m_CacheTexture != null)
                {
                    m_CacheTexture.Dispose();
                    m_CacheTexture = null;
                }

                if (m_BaseText != null)
                {
                    DesignMemory.Free(m_BaseText);
                    m_BaseText = null;
                }

                if (m_FrameInfo != null)
                {
                    DesignMemory.CLIDeleteNew(m_FrameInfo, m_FrameInfoCount);
                    m_FrameInfo = null;
                }
            }

            m_BeginIndex = -1;
            m_EndIndex = -1;
            m_CurrentIndex = 0;
            m_CurrentPosition = 0;
            m_FrameCount = 0;
            m_Duration = 0;
            m_Framerate = 0;
            m_SourceWidth = 0;
            m_SourceHeight = 0;
            m_bLoop = false;
        }

        /// <summary>
        /// Same as InnerFree except that m_FrameInfo and m_FrameInfoCount are kept, so IsTrimmed
        /// keeps its answer after a Release.
        /// </summary>
        unsafe protected virtual void Release()
        {
            if (m_CacheTexture != null)
            {
                m_CacheTexture.Dispose();
                m_CacheTexture = null;
            }

            if (m_BaseText != null)
            {
                DesignMemory.Free(m_BaseText);
                m_BaseText = null;
            }

            m_BeginIndex = -1;
            m_EndIndex = -1;
            m_CurrentIndex = 0;
            m_CurrentPosition = 0;
            m_FrameCount = 0;
            m_Duration = 0;
            m_Framerate = 0;
            m_SourceWidth = 0;
            m_SourceHeight = 0;
            m_bLoop = false;

        }

        [return:MarshalAs(UnmanagedType.I1)]
        unsafe virtual public bool AttachFile(char* fileName)
        {
            String tempName = new String(fileName);

            System.IO.TextReader tr = new System.IO.StreamReader(tempName);

            String dir = System.IO.Path.GetDirectoryName(tempName);

            try
            {
                return AttachXML(tr, dir);
            }
            finally
            {
                tr.Close();
            }
        }

        [return: MarshalAs(UnmanagedType.I1)]
        unsafe virtual public bool Attach(byte[] bitdata)
        {
            System.IO.TextReader tr = new System.IO.StreamReader(new System.IO.MemoryStream(bitdata));

            try
            {
                return AttachXML(tr, String.Empty);
            }
            finally
            {
                tr.Close();
            }

        }

        virtual public void SamplingTailFrame()
        {
        }

        virtual public Int64 GetSampleTime()
        {
            return m_CurrentPosition;
        }

        virtual public Int64 GetDuration()
        {
            return m_Duration;
        }

        virtual public Double GetFramerate()
        {
            return m_Framerate;
        }

        virtual public String GetVideoFormat()
        {
            return String.Empty;
        }

        /// <summary>
        /// Fills the caller's struct and returns the same pointer, so the call can be used inline;
        /// a is written through and must not be null.
        /// </summary>
        virtual unsafe public tagSIZE* GetSize(tagSIZE* a)
        {
            a->cx = m_SourceWidth;
            a->cy = m_SourceHeight;
            return a;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        virtual unsafe public bool IsTrimmed()
        {
            return (m_FrameInfo == null) ? false : true;
        }

        public void SetLoop([MarshalAs(UnmanagedType.I1)] bool bLoop)
        {
            m_bLoop = bLoop;
        }

        ~CFrameAnimationHandler()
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
