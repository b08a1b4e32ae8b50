/*
 * Wraps System.IO.DirectoryInfo for the jobs, with each call passed straight to it; listings and
 * Parent wrap entries by full path, so they report an absolute OriginalPath whatever form the
 * starting path had.
 */
using System.IO;
using System.Linq;

namespace ConfigurationManager.Framework.SharedTypes.FileHandles
{
    /// <summary>
    /// A folder of the file system. OriginalPath is the path as given, FullName the absolute path.
    /// </summary>
    public class STDirectoryInfo
    {
        private readonly DirectoryInfo _directoryInfo;

        public STDirectoryInfo(string path)
        {
            OriginalPath = path;
            _directoryInfo = new DirectoryInfo(path);
        }

        public string OriginalPath { get; private set; }

        public string Name { get { return _directoryInfo.Name; } }

        public string FullName { get { return _directoryInfo.FullName; } }

        /// <summary>
        /// DirectoryInfo caches its state after the first query, so Refresh makes Exists answer for
        /// the disk as it is now, for example after Create or Delete.
        /// </summary>
        public bool Exists
        {
            get
            {
                _directoryInfo.Refresh();
                return _directoryInfo.Exists;
            }
        }

        public STDirectoryInfo Parent
        {
            // A root folder has no parent and gives null.
            get { return _directoryInfo.Parent == null ? null : new STDirectoryInfo(_directoryInfo.Parent.FullName); }
        }

        public void Create()
        {
            _directoryInfo.Create();
        }

        /// <summary>
        /// With recursive false, a folder that still has entries is not deleted and an IOException
        /// is thrown.
        /// </summary>
        public void Delete(bool recursive)
        {
            _directoryInfo.Delete(recursive);
        }

        public STFileInfo[] GetFiles()
        {
            return _directoryInfo.GetFiles().Select(f => new STFileInfo(f.FullName)).ToArray();
        }

        public STFileInfo[] GetFiles(string searchPattern, SearchOption searchOption)
        {
            return _directoryInfo.GetFiles(searchPattern, searchOption).Select(f => new STFileInfo(f.FullName)).ToArray();
        }

        public STDirectoryInfo[] GetDirectories()
        {
            return _directoryInfo.GetDirectories().Select(d => new STDirectoryInfo(d.FullName)).ToArray();
        }
    }
}
