/*
 * Wraps System.IO.FileInfo with the program's own attribute enum; members pass straight to it, and
 * a copy comes back as a new wrapper of the destination's full path.
 */
using System;
using System.IO;

namespace ConfigurationManager.Framework.SharedTypes.FileHandles
{
    /// <summary>
    /// A file of the file system. OriginalPath is the path as given, FullName the absolute path.
    /// </summary>
    public class STFileInfo
    {
        private readonly FileInfo _fileInfo;

        public STFileInfo(string path)
        {
            OriginalPath = path;
            _fileInfo = new FileInfo(path);
        }

        public string OriginalPath { get; private set; }

        public string Name { get { return _fileInfo.Name; } }

        public string FullName { get { return _fileInfo.FullName; } }

        public string Extension { get { return _fileInfo.Extension; } }

        public string DirectoryName { get { return _fileInfo.DirectoryName; } }

        /// <summary>
        /// No Refresh is made here, so Length and the times keep the values FileInfo cached when
        /// first read; Length throws if the file does not exist.
        /// </summary>
        public long Length { get { return _fileInfo.Length; } }

        public DateTime CreationTime { get { return _fileInfo.CreationTime; } }

        public DateTime LastWriteTime { get { return _fileInfo.LastWriteTime; } }

        public FileAttributes Attributes
        {
            // The cast keeps every bit, including flags the local enum does not name.
            get { return (FileAttributes)_fileInfo.Attributes; }
            set { _fileInfo.Attributes = (System.IO.FileAttributes)value; }
        }

        public void Delete()
        {
            _fileInfo.Delete();
        }

        public STFileInfo CopyTo(string destFileName, bool overwrite)
        {
            return new STFileInfo(_fileInfo.CopyTo(destFileName, overwrite).FullName);
        }
    }
}
