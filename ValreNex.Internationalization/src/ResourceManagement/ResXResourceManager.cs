/*
 * Works like ResourcesResourceManager but for ".resx" files. The base constructors call the
 * virtual Initialize, so this override runs during construction. It sets Extension to "resx"
 * before the base Initialize stores the base name and creates the set table.
 */
using System;
using System.Reflection;

namespace ValreNex.Internationalization.ResourceManagement
{
    [Obsolete("You should no longer access resources using this assembly")]
    public class ResXResourceManager : ResourcesResourceManager
    {
        protected override void Initialize(string baseName, System.Reflection.Assembly assembly)
        {
            Extension = "resx";
            base.Initialize(baseName,assembly);
        }

        public ResXResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
        {
        }

        public ResXResourceManager(string baseName) : base(baseName)
        {
        }

        public ResXResourceManager(Type resourceType) : base(resourceType)
        {
        }
    }
}
