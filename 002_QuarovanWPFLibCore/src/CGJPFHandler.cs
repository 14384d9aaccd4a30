/*
 * Plays frames from a file opened as a stream, keeping a cached DesignTexture built from frame 0
 * along with playback position, duration, frame rate, source size and loop flag. AttachFile opens
 * the file, lets SetParams fill in the parameters, then samples the first frame into the cache
 * texture. InnerFree and Release both close the stream, dispose the texture and reset playback
 * state to its start values. Dispose() and the finalizer both reach InnerFree, and
 * SuppressFinalize stops a second run.
 */
using System;
using System.Runtime.InteropServices;
using Quarovan.WPFLib.Common;
using System.Windows;
using System.IO;

namespace Quarovan.WPFLibCore
{
    public partial class CGJPFHandler : IDisposable
    {
        DesignTexture m_CacheTexture;
        int m_BeginIndex;
        int m_EndIndex;
        long m_CurrentIndex;
        long m_CurrentPosition;
        long m_Duration;
        long m_FrameCount;
        Double m_Framerate;
        int m_SourceWidth;
        int m_SourceHeight;
        bool m_bLoop;
        int m_DataSize;
        /// <summary>
        /// Stays open after AttachFile returns and is closed only by a later attach, Release or
        /// disposal.
        /// </summary>
        Stream m_DataStream;

        unsafe static char* s_pMyClass;

        unsafe public CGJPFHandler()
        {
            m_CacheTexture = null;
            // -1 marks no frame range chosen; both reset paths restore it.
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
            m_DataSize = 0;
            m_DataStream = null;
        }

        private void InnerDispose()
        {
            InnerFree();
        }

        /// <summary>
        /// Nulling each member after release lets this run again, from Release or disposal, without
        /// freeing twice.
        /// </summary>
        private void InnerFree()
        {
            if (m_CacheTexture != null)
            {
                m_CacheTexture.Dispose();
                m_CacheTexture = null;
            }

            if (m_DataStream != null)
            {
                m_DataStream.Close();
                m_DataStream.Dispose();
                m_DataStream = null;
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
        /// Same releases and resets as InnerFree, reachable by subclasses without disposing the
        /// object.
        /// </summary>
        virtual protected void Release()
        {
            if (m_CacheTexture != null)
            {
                m_CacheTexture.Dispose();
                m_CacheTexture = null;
            }

            if (m_DataStream != null)
            {
                m_DataStream.Close();
                m_DataStream.Dispose();
                m_DataStream = null;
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
            String filename = new String(fileName);

            try
            {
                // A stream left by an earlier attach is closed first.
                if (m_DataStream != null) m_DataStream.Close();
                m_DataStream = File.OpenRead(filename);

                // サイズを取得します
                if (SetParams() != true)
                {
                    return false;
                }

            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }

            // JPF作成
            m_CacheTexture = new DesignTexture();

            // SamplingFrame(0) gives a native pointer for the first frame, wrapped so
            // DesignTexture.Attach can take it as a D3D10 2D texture.
            IntPtr a = new IntPtr(SamplingFrame(0));

            m_CacheTexture.Attach(D3DTextureType.D3D10Texture2D, a);

            
            return true;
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
        /// Fills the caller's struct and returns the same pointer; a must not be null.
        /// </summary>
        virtual unsafe public tagSIZE* GetSize(tagSIZE* a)
        {
            a->cx = m_SourceWidth;
            a->cy = m_SourceHeight;
            return a;
        }

        public void SetLoop([MarshalAs(UnmanagedType.I1)] bool bLoop)
        {
            m_bLoop = bLoop;
        }

        unsafe protected ID3D10Texture2D* SamplingBlendedFrame(long index, long nextindex, double blendratio)
		{
			return null;
		}

        ~CGJPFHandler()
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
