/*
 * Describes one provider entry, its label, assembly file and full type name, and creates an
 * instance of that type. The label is used only in the trace messages.
 */
namespace ValreNex.Configuration
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Used by configuration file providers to load types that
    /// provide support for loading connection strings and configuration
    /// information.
    /// </summary>
    public class ProviderInfo
    {
        /// <summary>
        /// Public fields: the constructor checks run only at construction, and assigning a field
        /// later bypasses them.
        /// </summary>
        public string ProviderName;
        public string AssemblyFile;
        public string TypeName;

        public ProviderInfo(string providerName, string assemblyFile, string typeName)
        {
            if (string.IsNullOrEmpty(assemblyFile))
            {
                throw new ArgumentException("assemblyFile");
            }

            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentException("typeName");
            }

            // An empty or null label falls back to "Provider".
            this.ProviderName = string.IsNullOrEmpty(providerName) ?
                "Provider" : providerName;
            this.AssemblyFile = assemblyFile;
            this.TypeName = typeName;
        }

        public object CreateInstance(IConfigurationLogger logger)
        {
            // The logger is handed to the locator so the assembly search is traced as well.
            AssemblyLocator locator = new AssemblyLocator(logger);

            Assembly assembly = locator.FindAssembly(this.AssemblyFile);

            // Assembly.CreateInstance uses the type's public parameterless constructor and returns
            // null when no type of that name exists in the assembly.
            object providerInstance = assembly.CreateInstance(this.TypeName);

            return providerInstance;
        }

        public void WriteLoadTrace(IConfigurationLogger logger)
        {
            if (logger != null)
            {
                logger.Write(
                    this.GetType().Name,
                    "Loaded {0} '{1}' from file '{2}'.",
                    this.ProviderName,
                    this.TypeName,
                    this.AssemblyFile);
            }
        }

        public void WriteExceptionTrace(IConfigurationLogger logger, Exception ex)
        {
            // Without a logger nothing is written; only the exception message is logged, not its
            // stack trace.
            if (logger != null)
            {
                logger.Write(this.GetType().Name,
                    "Exception loading {0} '{1}' from assembly '{2}': {3}",
                    this.ProviderName, this.TypeName, this.AssemblyFile, ex.Message);
            }
        }
   }
}
