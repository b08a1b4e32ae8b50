/*
 * Serves resource sets from text files in a base directory, caching one InternatResourceSet per
 * culture name in ResourceSets. ResourceManagerBase's lookups reach the sets through
 * InternalGetResourceSet. GetResourceFileName reports the file behind the current UI culture's
 * set.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using ValreNex.Internationalization.Interfaces;

namespace ValreNex.Internationalization.ResourceManagement
{
    /// <summary>
    /// Summary description for InternatResourceManager.
    /// </summary>
    [Obsolete("You should no longer access resources using this assembly")]
    internal class InternatResourceManager : ResourceManagerBase
    {
        string m_baseDir;

        public InternatResourceManager(string baseName, Assembly assembly)
        {
            Initialize(baseName, assembly);
        }

        public InternatResourceManager(string baseName)
        {
            Initialize(baseName, null);
        }

        /// <summary>
        /// The base name is kept as the directory the sets read from. The cache starts empty here,
        /// so every set is created on demand.
        /// </summary>
        protected virtual void Initialize(string baseName, Assembly assembly)
        {
            m_baseDir = baseName;
            ResourceSets = new Hashtable();
        }

        protected override ResourceSet InternalGetResourceSet(
            CultureInfo cultureInfo, bool createIfNotExists, bool tryParents)
        {
            // On a miss a set is created only when createIfNotExists is set, and no parent
            // culture is tried. The new set takes its culture from the thread, not from
            // cultureInfo.
            if (ResourceSets.Contains(cultureInfo.Name))
                return (ResourceSets[cultureInfo.Name]) as ResourceSet;
            else if (!createIfNotExists)
                return null;
            else
            {
                ResourceSet resourceSet = new InternatResourceSet(m_baseDir);
                ResourceSets.Add(cultureInfo.Name, resourceSet);

                return resourceSet;
            }


        }
        /// <summary>
        /// Uses the current thread UI culture and creates its set if absent, so calling this can
        /// add a cache entry. With base name "res" and UI culture fr-FR, the result is
        /// res\internat.fr-FR.txt.
        /// </summary>
        public override string GetResourceFileName()
        {
            InternatResourceSet ir = InternalGetResourceSet(
                Thread.CurrentThread.CurrentUICulture, true, false) as InternatResourceSet;

            return ir.GetResourceFileName();
        }

    }
}
