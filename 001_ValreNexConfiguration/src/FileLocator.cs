using System;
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
            // The search list has a single entry, the directory of the assembly's code base. Add
            // entries here to widen the search.
            string[] directories = new string[]
            {
                GetAssemblyCodebaseDirectory()
            };
            return directories;
        }
    }
}
