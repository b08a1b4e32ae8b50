/*
 * Caches one manager per resource file name in a shared Hashtable. GetResourceManager returns the
 * cached manager unless the entry is missing or is the shared stub; in that case it scans the
 * directory again inside the lock and stores the new result. CreateResourceManager picks the
 * manager type from the files whose names start with the requested name. If none fits, it returns
 * the stub, so a later call tries again.
 */
using System;
using System.IO;
using System.Collections;
using System.Resources;
using ValreNex.Internationalization.Interfaces;

namespace ValreNex.Internationalization.ResourceManagement
{
    [Obsolete("You should no longer access resources using this assembly")]
    public class ResourcesManager
    {
        public static ResourceManagerBase GetResourceManager(string resourceFile)
        {
            // The application base directory is the default search directory.
            return GetResourceManager(resourceFile, AppDomain.CurrentDomain.BaseDirectory);
        }

        public static ResourceManagerBase GetResourceManager(string resourceFile, string path)
        {
            ResourceManagerBase rm = (ResourceManagerBase)m_ResourceManagers[resourceFile];

            if (rm == null || rm == m_ResourceManagerStub)
            {
                lock (m_Lock)
                {
                    m_ResourceManagers[resourceFile] = CreateResourceManager(resourceFile, path);
                    // The manager is read back inside the lock, so the returned instance is the
                    // one this call just stored.
                    rm = (ResourceManagerBase)m_ResourceManagers[resourceFile];
                }
            }

            return rm;
        }

        private static ResourceManager CreateResourceManager(string resourceFile, string path)
        {
            ResourceManager manager = m_ResourceManagerStub;
            // The path and the name are joined with no separator, so the path must end with one.
            // For example, "C:\App\" + "strings" gives "C:\App\strings".
            string strPath = path;

            // Find the file
            DirectoryInfo dirinfo = new DirectoryInfo(strPath);
            // The pattern "strings*" matches "strings.resx", "strings.fr-FR.resources" and
            // "stringsOld.txt" alike.
            FileInfo[] fileinfo = dirinfo.GetFiles(resourceFile + "*");

            //
            //look for the file
            //
            if (fileinfo != null && fileinfo.Length > 0)
            {
                foreach (System.IO.FileInfo info in fileinfo)
                {
                    // Files are checked in the order GetFiles returns them, and the first one that
                    // matches any branch decides the manager type.
                    if (info.Extension == ResourcesManager.c_ResxExtension)
                    {
                        manager = new ResXResourceManager(strPath + resourceFile);
                        break;
                    }
                    else if (info.Extension == ResourcesManager.c_ResourceExtension)
                    {
                        manager = new ResourcesResourceManager(strPath + resourceFile);
                        break;
                    }

                    else if (resourceFile == ResourcesManager.c_InternatFile)
                    {
                        manager = new InternatResourceManager(strPath);
                        break;
                    }
                }
            } // end of seraching resx resources internat file
            return manager;
        } // end of CreateResourceManager

        private static Hashtable m_ResourceManagers = new Hashtable();

        /// <summary>
        /// A single stub is shared by all names. GetResourceManager recognises it by reference to
        /// know that a lookup should be retried.
        /// </summary>
        private static ResourceManagerStub m_ResourceManagerStub = new ResourceManagerStub();

        private static readonly object m_Lock = new object();

        public static readonly String c_ResxExtension = ".resx";

        public static readonly String c_ResourceExtension = ".resources";

        public static readonly String c_InternatFile = "internat.txt";

    }// end of class
}
