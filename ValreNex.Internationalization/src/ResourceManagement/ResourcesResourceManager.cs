/*
 * Keeps one ResourcesResourceSet per culture name, created lazily from the stored base name and
 * the current extension. Every constructor calls the virtual Initialize, which stores the base
 * name and starts a fresh set table; the assembly argument is not kept. GetResourceFileName gets
 * or creates the set for the current UI culture and returns that set's file name.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using ValreNex.Internationalization.Interfaces;

namespace ValreNex.Internationalization.ResourceManagement
{
    [Obsolete("You should no longer access resources using this assembly")]
    public class ResourcesResourceManager : ResourceManagerBase
    {
        #region Constructors
        public ResourcesResourceManager(string baseName, Assembly assembly)
        {
            Initialize(baseName, assembly);
        }

        public ResourcesResourceManager(string baseName)
        {
            Initialize(baseName, null);
        }

        public ResourcesResourceManager(Type resourceType)
        {
            // Only the type's short name is used, so typeof(Foo.Bar) gives the base name "Bar".
            Initialize(resourceType.Name, resourceType.Assembly);
        }
        #endregion

        /// <summary>
        /// Each set copies the extension when it is created, so changing it later affects only
        /// cultures not yet cached.
        /// </summary>
        protected string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        protected virtual void Initialize(string baseName, Assembly assembly)
        {
            this.baseNameField = baseName;
            this.ResourceSets = new Hashtable();
        }

        /// <summary>
        /// Caches one set per culture name, for example "fr-FR", or "" for the invariant culture.
        /// On a miss a set is created only when createIfNotExists is set.
        /// </summary>
        protected override ResourceSet InternalGetResourceSet(CultureInfo cultureInfo, bool createIfNotExists, bool tryParents)
        {
            // tryParents is not consulted, so a miss on "fr-FR" does not fall back to "fr" or to
            // the invariant set.
            if (ResourceSets.Contains(cultureInfo.Name))
                return ResourceSets[cultureInfo.Name] as ResourceSet;
            else if (!createIfNotExists)
                return null;
            else
            {
                ResourceSet rs = new ResourcesResourceSet(baseNameField, cultureInfo, extension);
                ResourceSets.Add(cultureInfo.Name, rs);
                return rs;
            }
        }

        public override string GetResourceFileName()
        {
            // The set is created here if it is missing, so asking for the file name adds an entry
            // to the cache.
            ResourcesResourceSet rrs = InternalGetResourceSet(Thread.CurrentThread.CurrentUICulture, true, false) as ResourcesResourceSet;
            return rrs.GetResourceFileName();
        }

        private string baseNameField;
        /// <summary>
        /// Derived managers such as ResXResourceManager replace this default in Initialize.
        /// </summary>
        private string extension = "resources";
    }
}
