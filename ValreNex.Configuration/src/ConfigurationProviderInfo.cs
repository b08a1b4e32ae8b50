/*
 * Labels provider information as a configuration provider so load and error traces name it that
 * way.
 */
namespace ValreNex.Configuration
{
    public class ConfigurationProviderInfo : ProviderInfo
    {
        public ConfigurationProviderInfo(string assemblyFile, string typeName)
            : base("Configuration Provider", assemblyFile, typeName)
        {
        }

        /// <summary>
        /// Copies only the assembly file and type name; the original's label is replaced.
        /// </summary>
        public ConfigurationProviderInfo(ProviderInfo original)
            : this(original.AssemblyFile, original.TypeName)
        {
        }
    }
}
