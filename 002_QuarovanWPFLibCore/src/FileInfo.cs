/*
 * Identifies a file by its full path, file index and size, and compares two such identities field
 * by field. The one-argument constructor uses index 0 and size UInt64.MaxValue, so two path-only
 * instances with the same path compare equal.
 */
using System;
using System.Runtime.InteropServices;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class FileInfo
    {
        private UInt64 _fileindex;
        private UInt64 _filesize;
        private String _fullpath;

        public FileInfo(String fullpath, UInt64 index, UInt64 size)
        {
            _fullpath = fullpath;
            _fileindex = index;
            _filesize = size;
        }

        public FileInfo(String fullpath)
        {
            _fullpath = fullpath;
            _fileindex = 0;
            _filesize = UInt64.MaxValue;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public bool Attach()
        {
           return false;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public bool IsSame(FileInfo info)
        {
            if (_fullpath != info._fullpath)
            {
                return false;
            }

            if (_fileindex != info._fileindex)
            {
                return false;
            }

            if ( _filesize != info._filesize)
            {
                return false;
            }

            return true;
        }

        public String FullPath
        {
            get { return _fullpath; }
        }

        public UInt64 FileIndex
        {
            get { return _fileindex; }
        }

        public UInt64 FileSize
        {
            get { return _filesize; }
        }
    }
}
