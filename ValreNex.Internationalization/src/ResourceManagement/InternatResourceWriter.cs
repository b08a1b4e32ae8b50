/*
 * Collects named resources in the order they are added and writes them out as a marked-up text
 * file when Generate runs or the writer is closed or disposed. Each public constructor chains to
 * the private one, which creates the ordered list, so AddResource can be called right after
 * construction. Generate first writes a header section: the file marker, the fixed header block
 * and an end marker. It then writes one marked block per resource, holding the key and then the
 * value. Close and Dispose both call Generate, and the list is never cleared, so every call
 * rewrites the whole file from every resource added so far.
 */
using System;
using System.IO;
using System.Text;
using System.Resources;
using System.Security;
using System.Collections.Specialized;
using ValreNex.Internationalization.Interfaces;

namespace ValreNex.Internationalization.ResourceManagement
{
    [Obsolete("You should no longer access resources using this assembly")]
    public class InternatResourceWriter : IResourceWriter
    {
        #region Public interfaces
        public InternatResourceWriter(string file)
            : this()
        {
            m_ResourceFile = file;
        }

        /// <summary>
        /// The encoding given here replaces the Encoding.Default set by the field initializer.
        /// Generate uses it when it opens the output file.
        /// </summary>
        public InternatResourceWriter(string file, Encoding codePage)
            : this()
        {
            m_ResourceFile = file;
            asciiEncoding = codePage;
        }

        /// <summary>
        /// Each call rewrites the file from the full list. Calling Close and then Dispose writes
        /// the same contents twice.
        /// </summary>
        public void Close()
        {
            this.Dispose(true);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion

        #region Public members
        public Encoding AsciiEncoding
        {
            get { return asciiEncoding; }
            set { asciiEncoding = value; }
        }
        #endregion

        #region Member functions
        /// <summary>
        /// Nothing is written when disposing is false. The list is created in the constructor and
        /// never set back to null, so with disposing true Generate always runs.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing && m_ResourceList != null)
            {
                Generate();
            }
        }

        /// <summary>
        /// A null name is rejected before anything else. A null value is accepted, and Generate
        /// writes it as an empty line.
        /// </summary>
        public void AddResource(string name, object value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (m_ResourceList == null)
            {
                throw new InvalidOperationException(
                    "Invalid Operation: resource list null");
            }

            // Inserting at Count appends, so Generate emits resources in the order they were
            // added. A name that is already present makes OrderedDictionary throw
            // ArgumentException.
            m_ResourceList.Insert(m_ResourceList.Count, (object)name, value);
        }

        /// <summary>
        /// Both typed overloads pass the value on as object and end up in the same list.
        /// </summary>
        public void AddResource(string name, string value)
        {
            AddResource(name, (object)value);
        }

        public void AddResource(string name, byte[] value)
        {
            AddResource(name, (object)value);
        }

        /// <summary>
        /// The file is created or overwritten, not appended to, because the second StreamWriter
        /// argument is false.
        /// </summary>
        public void Generate()
        {
            if (m_ResourceList == null)
            {
                throw new InvalidOperationException("Invalid Operation: resource list null");
            }

            //
            //internat.resources file create
            //
            StreamWriter resourcesFile
                = new StreamWriter(m_ResourceFile, false, AsciiEncoding);

            // The header section is closed by the end marker and followed by two blank lines
            // before the first resource block.
            resourcesFile.WriteLine(c_FileMarker);
            resourcesFile.WriteLine(c_Header);
            resourcesFile.WriteLine(c_EndMarker);
            resourcesFile.WriteLine();
            resourcesFile.WriteLine();

            // iterate through the resources adding them to the file
            foreach (System.Collections.DictionaryEntry de in m_ResourceList)
            {
                // For a key "Save" with the value "Enregistrer", the block is "+++ENGLISH+++",
                // "Save", "+++TRANSLATED+++", "Enregistrer", "+++END+++" and then an empty line.
                resourcesFile.WriteLine(c_StartMarker);
                resourcesFile.WriteLine(de.Key);
                resourcesFile.WriteLine(c_MiddleMarker);
                resourcesFile.WriteLine(de.Value);
                resourcesFile.WriteLine(c_EndMarker);
                resourcesFile.WriteLine();
            }

            // Closing flushes the buffered text to disk; without it the end of the file could be
            // lost.
            resourcesFile.Close();
        }
        #endregion

        #region Private members
        /// <summary>
        /// Generate uses this path directly, with no directory added.
        /// </summary>
        private string m_ResourceFile = String.Empty;

        private Encoding asciiEncoding = Encoding.Default;

        /// <summary>
        /// OrderedDictionary keeps insertion order and rejects duplicate keys, and Generate relies
        /// on both.
        /// </summary>
        private OrderedDictionary m_ResourceList;

        // the format of the file header
        private static readonly string c_Header =
            "Copyright: Copyright 1996-1998 Northwind Metering Ltd." + Environment.NewLine +
            "Translator: name" + Environment.NewLine +
            "Address: address" + Environment.NewLine +
            "City: city" + Environment.NewLine +
            "Country: country" + Environment.NewLine +
            "Code: postal code" + Environment.NewLine +
            "Phone: phone number" + Environment.NewLine +
            "E-mail: e-mail address" + Environment.NewLine +
            "Translation Date: date" + Environment.NewLine +
            "Revision: revision number" + Environment.NewLine +
            "Product: product" + Environment.NewLine +
            "Version: version" + Environment.NewLine +
            "Build: build number";

        // start marker of each resource
        private const String c_StartMarker = "+++ENGLISH+++";

        // the middle marker (between the english text and the translated text)
        private const String c_MiddleMarker = "+++TRANSLATED+++";

        // end marker of each resource
        private const string c_EndMarker = "+++END+++";

        // a marker to indicate that this is a file-based resource file
        private const string c_FileMarker = "+++FILE+++";

        /// <summary>
        /// Only the list is created here; the public constructors set the file and, when one is
        /// given, the encoding.
        /// </summary>
        private InternatResourceWriter()
        {
            m_ResourceList = new System.Collections.Specialized.OrderedDictionary();
        }

        #endregion
    }
}
