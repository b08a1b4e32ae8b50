using System;
using System.Collections.Generic;
using System.IO;

namespace ValreNex.Configuration
{
    /// <summary>
    /// Class locates any type of file on an application configuration path, searching
    /// in the directory of the assembly's code base.
    /// </summary>
    public class FileLocator : Locator
    {
        public FileLocator()
        {
        }

        public FileLocator(IConfigurationLogger logger)
            : base(logger)
        {
        }

        /// <summary>
        /// Gets or sets whether the parent folders of the code base directory are searched too.
        /// </summary>
        public bool SearchParentFolders { get; set; }

        protected override string ProviderName
        {
            get { return "Configuration.FileLocator"; }
        }

        /// <summary>
        /// Returns the complete path of the given file, searched for in the
        /// standard search directories.
        /// </summary>
        /// <param name="filename">The name of the file to find.</param>
        /// <returns>Returns the complete path to <paramref name="filename"/>.</returns>
        /// <exception cref="FileNotFoundException">Thrown if the file cannot be found.</exception>
        public string FindFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                // Null and empty names are rejected before any directory is searched.
                throw new ArgumentException("filename");
            }

            return ResolveFile(filename, true);
        }

        /// <summary>
        /// Returns the name of the standard search directories.
        /// </summary>
        /// <returns>Returns an array of directories in which to search.</returns>
        protected override string[] GetSearchDirectories()
        {
            // The search list starts with the directory of the assembly's code base, followed by
            // its parent folders when SearchParentFolders is set.
            var directories = new List<string>
            {
                GetAssemblyCodebaseDirectory()
            };
            if (SearchParentFolders)
            {
                for (DirectoryInfo parent = Directory.GetParent(directories[0]); parent != null; parent = parent.Parent)
                {
                    directories.Add(parent.FullName);
                }
            }
            return directories.ToArray();
        }
    }
}
