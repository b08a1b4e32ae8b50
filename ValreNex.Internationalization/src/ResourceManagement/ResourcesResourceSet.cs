/*
 * Binds a reader and a writer to one file whose name is built from a base name, a culture and an
 * extension. The base set is built with a ResourcesResourceReader, and CreateDefaultReader makes a
 * new reader from the same three values. Both writer methods choose by extension: "resx" gives
 * ResXResourceWriter, "resources" gives ResourceWriter, and any other value throws
 * ArgumentException.
 */
using System;
using System.Globalization;
using System.Resources;

namespace ValreNex.Internationalization.ResourceManagement
{
    [Obsolete("You should no longer access resources using this assembly")]
    public class ResourcesResourceSet : CustomResourceSet
    {
        /// <summary>
        /// {0} is replaced by the extension that was not recognised.
        /// </summary>
        protected internal static string c_UnknownResourceExtension = "Unknown resource extension {0}.";

        public ResourcesResourceSet(string baseNameField, CultureInfo cultureInfo, string extension)
            : base(new ResourcesResourceReader(baseNameField, cultureInfo, extension))
        {
            this.baseNameField = baseNameField;
            this.cultureInfo = cultureInfo;
            this.extension = extension;
        }

        public override Type GetDefaultReader()
        {
            return typeof(ResourcesResourceReader);
        }

        public override Type GetDefaultWriter()
        {
            // The comparison is exact and case-sensitive, so "RESX" throws.
            if (extension == "resx")
                return typeof(System.Resources.ResXResourceWriter);
            else if (extension == "resources")
                return typeof(System.Resources.ResourceWriter);
            else
                throw new ArgumentException(string.Format(c_UnknownResourceExtension,extension));
        }

        public override IResourceReader CreateDefaultReader()
        {
            return new ResourcesResourceReader(baseNameField, cultureInfo, extension);
        }

        /// <summary>
        /// With base "C:\App\strings" and extension "resx", the culture fr-FR gives
        /// "C:\App\strings.fr-FR.resx" and the invariant culture gives "C:\App\strings.resx".
        /// </summary>
        public virtual string GetResourceFileName()
        {
            if (cultureInfo.Equals(CultureInfo.InvariantCulture))
                return baseNameField + "." + extension;
            else
                return baseNameField + "." + cultureInfo.Name + "."+ extension;
        }

        /// <summary>
        /// The writer targets the same file name that GetResourceFileName reports.
        /// </summary>
        public override IResourceWriter CreateDefaultWriter()
        {
            if (extension == "resx")
                return new ResXResourceWriter(GetResourceFileName());
            else if (extension == "resources")
                return new ResourceWriter(GetResourceFileName());
            else
                throw new ArgumentException(string.Format(c_UnknownResourceExtension, extension));
        }

        private readonly string baseNameField;
        private readonly CultureInfo cultureInfo;
        private readonly string extension;
    }
}
