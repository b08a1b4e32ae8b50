using System.IO;

namespace ConfigurationManager.Framework.SharedTypes.FileHandles
{
    public static class STPathHelper
    {
        /// <summary>
        /// The folder part of a file path.
        /// </summary>
        public static string GetDirectoryPathNameFromFilePath(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }
    }
}
