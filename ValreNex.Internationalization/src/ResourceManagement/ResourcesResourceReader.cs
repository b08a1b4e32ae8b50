using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Resources;

namespace ValreNex.Internationalization.ResourceManagement
{
    /// <summary>
    /// Reads the resource file of one culture: "strings.resx" for the invariant culture,
    /// "strings.fr-FR.resx" for fr-FR (the same name as ResourcesResourceSet.GetResourceFileName).
    /// A missing file gives an empty set, so lookups fall through to the caller's fallback.
    /// </summary>
    [Obsolete("You should no longer access resources using this assembly")]
    public class ResourcesResourceReader : IResourceReader
    {
        private readonly string m_ResourceFile;
        private readonly string m_Extension;
        private IResourceReader m_Reader;

        public ResourcesResourceReader(string baseName, CultureInfo culture, string extension)
        {
            m_Extension = extension;
            if (culture.Equals(CultureInfo.InvariantCulture))
                m_ResourceFile = baseName + "." + extension;
            else
                m_ResourceFile = baseName + "." + culture.Name + "." + extension;
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            if (m_Reader == null)
            {
                if (!File.Exists(m_ResourceFile))
                    return new Hashtable().GetEnumerator();
                if (m_Extension == "resx")
                    m_Reader = new ResXResourceReader(m_ResourceFile);
                else if (m_Extension == "resources")
                    m_Reader = new ResourceReader(m_ResourceFile);
                else
                    throw new ArgumentException(string.Format(ResourcesResourceSet.c_UnknownResourceExtension, m_Extension));
            }
            return m_Reader.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Close()
        {
            if (m_Reader != null)
                m_Reader.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
