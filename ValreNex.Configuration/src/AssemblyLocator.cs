/*
 * Finds an assembly by its short file name so provider types can be created from it. FindAssembly
 * first looks through the assemblies already loaded in the current application domain. Only when
 * none matches does it resolve the file through the inherited Locator search and load it from that
 * path. Progress is written to the optional diagnostic logger.
 */
namespace ValreNex.Configuration
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Search directories come from GetSearchDirectories, which supplies the single folder of the
    /// entry (or executing) assembly's code base.
    /// </summary>
    public class AssemblyLocator : Locator
    {
        public AssemblyLocator()
        {
        }

        public AssemblyLocator(IConfigurationLogger logger)
            : base(logger)
        {
        }

        protected override string ProviderName
        {
            get { return "Configuration.AssemblyLocator"; }
        }

        /// <summary>
        /// Finds and loads an assembly given the name of its file.
        /// </summary>
        /// <param name="assemblyFile">
        /// The short name of the assemnbly.
        /// </param>
        /// <returns>
        /// Assembly instance.
        /// </returns>
        public Assembly FindAssembly(string assemblyFile)
        {
            Assembly assembly;

            // A null or empty name is rejected before any search is made.
            if (string.IsNullOrEmpty(assemblyFile))
            {
                throw new ArgumentException("assemblyFile");
            }

            // Reusing an already loaded assembly avoids loading a second copy of the same name
            // from disk.
            assembly = this.GetLoadedAssembly(assemblyFile);

            if (assembly == null)
            {
                this.Write("Assembly {0} was not found in loaded assemblies.", assemblyFile);

                // ResolveFile is asked to throw, so a missing file surfaces as a
                // FileNotFoundException listing the paths tried.
                assembly = this.GetAssemblyFromFile(assemblyFile);
            }

            if (assembly == null)
            {
                throw new ApplicationException("Could not load assembly " + assemblyFile);
            }

            return assembly;
        }

        protected override string[] GetSearchDirectories()
        {
            string[] searchDirectories = {
                GetAssemblyCodebaseDirectory(),
            };

            return searchDirectories;
        }

        private Assembly GetLoadedAssembly(string assemblyFile)
        {
            Assembly assembly = null;
            // The comparison is on the simple name, case-insensitively; for example
            // "Acme.Data.dll" becomes "acme.data" and matches a loaded assembly named "Acme.Data".
            string name = Path.GetFileNameWithoutExtension(assemblyFile).ToLowerInvariant();

            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            this.Write("Searching {0} loaded assemblies for {1}", loadedAssemblies.Length, name);

            foreach (Assembly loaded in loadedAssemblies)
            {
                string loadedName = loaded.GetName().Name.ToLowerInvariant();

                if (loadedName.Equals(name))
                {
                    assembly = loaded;
                    // The first match in the domain's list wins.
                    break;
                }
            }

            return assembly;
        }

        private Assembly GetAssemblyFromFile(string assemblyFile)
        {
            Assembly assembly = null;

            string resolvedAssemblyFile = this.ResolveFile(assemblyFile, true);

            if (resolvedAssemblyFile != null)
            {
                // The resolved path is always rooted here.
                assembly = Assembly.LoadFrom(resolvedAssemblyFile);
            }

            return assembly;
        }
    }
}
