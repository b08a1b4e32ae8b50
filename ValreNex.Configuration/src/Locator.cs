namespace ValreNex.Configuration
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Base type to assist components with locating files.
    /// </summary>
    public abstract class Locator : ConfigurationDiagnostic
    {
        /// <summary>
        /// Gets an array of strings each identifying a possible place
        /// where a search for a file should begin.
        /// </summary>
        /// <returns></returns>
        protected abstract string[] GetSearchDirectories();

        protected Locator()
        {
        }

        protected Locator(IConfigurationLogger logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// Locates the directory from which the currently running code was loaded.
        /// </summary>
        /// <returns>String contatining the path or null.</returns>
        public static string GetAssemblyCodebaseDirectory()
        {
            Assembly assembly = GetAssembly();
            string appFolder = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
            return appFolder;
        }

        /// <summary>
        /// Locates a specified file.
        /// </summary>
        /// <param name="filename">Name of the file to find.</param>
        /// <param name="throwIfNotFound">
        /// Indicates wheter to throw an exception if the file cannot 
        /// be found or to do nothing by default.
        /// </param>
        /// <returns>Fully qualified path of the file or null if 
        /// the file was not found and throwIfNotFound is false.</returns>
        protected string ResolveFile(string filename, bool throwIfNotFound)
        {
            string resolved = null;

            // A rooted path is checked as given and never searched for elsewhere.
            if (Path.IsPathRooted(filename))
            {
                if (File.Exists(filename))
                {
                    resolved = filename;
                }
            }
            else
            {
                this.Write("Resolving location of file: {0}", filename);

                // Candidates are tried in search-directory order, and the first existing file
                // wins.
                string[] possibleFilenames = this.GetPossibleFileLocations(filename);

                foreach (string possibleFilename in possibleFilenames)
                {
                    this.Write("Looking for: {0}", possibleFilename);

                    if (File.Exists(possibleFilename))
                    {
                        resolved = possibleFilename;
                        break;
                    }
                }
            }

            if (resolved == null && throwIfNotFound)
            {
                string locations = string.Empty;
                // The error lists the candidates to show where the search looked. For a rooted
                // path the list is empty, so the message names only the file.
                string[] possibleFilenames = this.GetPossibleFileLocations(filename);

                if (possibleFilenames.Length > 0)
                {
                    locations = string.Format(" at any of {0}",
                        string.Join(";", possibleFilenames));
                }

                string message = string.Format("Could not find file '{0}'{1}.",
                    filename, locations);
                throw new FileNotFoundException(message, filename);
            }

            return resolved;
        }

        protected string[] GetPossibleFileLocations(string filename)
        {
            // Rooted names produce no candidates.
            string[] possibleFileLocations = new string[0];

            if (!Path.IsPathRooted(filename))
            {
                // Any directory part of a relative name is dropped: "sub\Data.ini" with search
                // directory "C:\App" gives "C:\App\Data.ini".
                string bareFilename = Path.GetFileName(filename);
                string[] searchDirectories = this.GetSearchDirectories();

                possibleFileLocations = new string[searchDirectories.Length];

                for (int index = 0; index < searchDirectories.Length; index++)
                {
                    possibleFileLocations[index] =
                        Path.Combine(searchDirectories[index], bareFilename);
                }
            }

            return possibleFileLocations;
        }

        private static Assembly GetAssembly()
        {
            // GetEntryAssembly is null when unmanaged code started the process, so the assembly
            // holding this code is used instead.
            Assembly assembly = Assembly.GetEntryAssembly();

            if (assembly == null)
            {
                assembly = Assembly.GetExecutingAssembly();
            }

            if (assembly == null)
            {
                throw new ApplicationException("Could not locate assembly.");
            }
            return assembly;
        }
    }
}
