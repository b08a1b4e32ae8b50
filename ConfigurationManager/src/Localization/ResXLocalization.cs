/*
 * Looks up localized strings by key. GetString first asks a ResX resource manager, which is
 * created on first use from "etc\ConfigurationManagerResources" under the executing assembly's
 * folder, using the culture held in the static Culture field. If that lookup returns the literal
 * "N/A", it asks the ConfigurationManagerResources resource set with the same culture. The static
 * constructor runs before any member is used and seeds Culture from the thread's culture.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using ValreNex.Internationalization.ResourceManagement;

namespace ConfigurationManager.Localization
{
    public class ResXLocalization
    {
         private static ResXResourceManager _resourceMan;
         private static CultureInfo _resourceCulture;
        
        static ResXLocalization()
        {
            // This affects only the thread that first touches the class, which gets its UI culture
            // aligned with its formatting culture. Culture is seeded from that same value.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            Culture = Thread.CurrentThread.CurrentCulture;            
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created once on first access and reused for every later lookup.
                if ((_resourceMan == null))
                {
                    // The path is resolved from the assembly file's folder, not the working
                    // directory, so lookups don't depend on where the process was started.
                    string configPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    _resourceMan = new ResXResourceManager(Path.Combine(configPath, @"etc\ConfigurationManagerResources"));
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
            string result = ConfigurationManager.Localization.ResXLocalization.ResourceManager.GetString(key, ConfigurationManager.Localization.ResXLocalization.Culture);

            // Only an exact "N/A" triggers the fallback. A null result from the first lookup is
            // returned unchanged.
            if ("N/A" == result)
            {
                result = ConfigurationManager.Languages.ConfigurationManagerResources.ResourceManager.GetString(key, ConfigurationManager.Localization.ResXLocalization.Culture);
            }

            return result;
        }        
    }
}
