/*
 * Static pass-throughs to File and Directory, so the jobs reach the file system through one class;
 * each throws whatever its System.IO call throws.
 */
using System.IO;
using System.Linq;

namespace ConfigurationManager.Framework.SharedTypes.FileHandles
{
    /// <summary>
    /// File system operations used by the jobs and helpers.
    /// </summary>
    public static class STIOHelper
    {
        public static void CopyFile(string sourceFileName, string destFileName, bool overwrite)
        {
            // With overwrite false, an existing destination makes the copy fail with an
            // IOException.
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public static void MoveFile(string sourceFileName, string destFileName)
        {
            File.Move(sourceFileName, destFileName);
        }

        public static void CreateDirectory(string path)
        {
            // Also creates any missing parent folders, and does nothing if the folder already
            // exists.
            Directory.CreateDirectory(path);
        }

        public static void DeleteDirectory(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        public static void DeleteFile(string path)
        {
            // A file that is already gone is not an error, but a missing folder in the path is.
            File.Delete(path);
        }

        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public static STDirectoryInfo[] GetDirectories(string path)
        {
            // Directory.GetDirectories joins the given path with each name, so a relative path
            // gives relative OriginalPath values.
            return Directory.GetDirectories(path).Select(d => new STDirectoryInfo(d)).ToArray();
        }

        /// <summary>
        /// A stream that writes the file anew.
        /// </summary>
        public static FileStream GetFileStream(string path)
        {
            // FileMode.Create empties an existing file; the caller owns the stream and must
            // dispose it to release the file.
            return new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
        }

        public static StreamReader GetStreamReader(string path)
        {
            return new StreamReader(path);
        }

        public static StreamWriter GetStreamWriter(string path)
        {
            return new StreamWriter(path);
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public static void WriteAllText(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }
    }
}
