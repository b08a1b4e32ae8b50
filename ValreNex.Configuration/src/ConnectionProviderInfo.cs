/*
 * Labels provider information as a connection string provider so load and error traces name it
 * that way.
 */
namespace ValreNex.Configuration
{
    using System;

    public class ConnectionProviderInfo : ProviderInfo
    {
        public ConnectionProviderInfo(string assemblyFile, string typeName)
            : base("Connection String Provider", assemblyFile, typeName)
        {
        }

        /// <summary>
        /// Copies only the assembly file and type name; the original's label is replaced.
        /// </summary>
        public ConnectionProviderInfo(ProviderInfo original)
            : this(original.AssemblyFile, original.TypeName)
        {
        }
    }
}
