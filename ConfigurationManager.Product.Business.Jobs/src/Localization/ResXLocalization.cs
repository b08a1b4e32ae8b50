/*
 * Resolves localized strings by first asking a resource manager loaded from an
 * etc\ProductResources folder next to the executing assembly, and falling back to
 * ProductResources.ResourceManager when that lookup yields "N/A"; both lookups use one shared
 * static culture.
 */
using ConfigurationManager.Product.Business.Jobs.Languages;
using ValreNex.Internationalization;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Localization
{
    public class ResXLocalization
    {
        private static ValreNex.Internationalization.ResourceManagement.ResXResourceManager _resourceMan;
        private static CultureInfo _resourceCulture;

        /// <summary>
        /// Runs once, on whichever thread first touches the class. That thread's UI culture is
        /// aligned to its formatting culture, which then becomes the lookup culture for every later
        /// call.
        /// </summary>
        static ResXLocalization()
        {
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            ResXLocalization.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }


        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access and cached in the static field for later calls.
                if (object.ReferenceEquals(_resourceMan, null))
                {
                    ValreNex.Internationalization.ResourceManagement.ResXResourceManager temp = new ValreNex.Internationalization.ResourceManagement.ResXResourceManager(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "etc\\ProductResources"));
                    _resourceMan = temp;
                }
                return _resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static CultureInfo Culture
        {
            get
            {
                return _resourceCulture;
            }
            set
            {
                _resourceCulture = value;
            }
        }

        public static string GetString(string key)
        {
            var value = ResourceManager.GetString(key, Culture);

            // Only the exact "N/A" answer triggers the fallback; null or any other value is
            // returned as is.
            if (value == "N/A")
            {
                value = ProductResources.ResourceManager.GetString(key, Culture);
            }

            return value;
        }
    }
}
