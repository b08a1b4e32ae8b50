/*
 * Holds one file's name, full path and size in bytes.
 */
using System;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    public class FileDiskSapceInfo
    {
        public string FileName { get; set; }
        public string FileFullName { get; set; }
        public Int64 SizeInBytes { get; set; } 
    }
}
