/*
 * Looks up localized strings in two places: a resx manager over etc\SchedulingResources, and an
 * embedded resource class as fallback. The static constructor fixes the lookup culture once, from
 * the current culture of whichever thread first touches the class. GetString queries the first
 * manager and switches to the fallback only when that returns the marker text N/A.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using ConfigurationManager.Business.Cymevia.Common.Languages;
using ValreNex.Internationalization.ResourceManagement;

namespace ConfigurationManager.Business.Cymevia.Common.Localization
{
    /// <summary>
    /// Looks in the resx files under etc\SchedulingResources next to this assembly first, then in
    /// the embedded CymeviaResources.
    /// </summary>
    public class CymeviaLocalization
    {
        private static ResXResourceManager _resourceMan;
        private static CultureInfo _resourceCulture;

        static CymeviaLocalization()
        {
            // As a side effect, this also sets that thread's UI culture to match its culture.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first lookup and then kept for the life of the
                // process.
                if (ReferenceEquals(_resourceMan, null))
                {
                    _resourceMan = new ResXResourceManager(Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        "etc\\SchedulingResources"));
                }
                return _resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return _resourceCulture; }
            set { _resourceCulture = value; }
        }

        public static string GetString(string key)
        {
            string returnValue = ResourceManager.GetString(key, Culture);

            // Only the exact text N/A triggers the fallback; a null from the first manager is
            // returned as is.
            if ("N/A" == returnValue)
            {
                returnValue = ConfigurationManager.Business.Cymevia.Common.Languages.CymeviaResources.ResourceManager.GetString(key, Culture);
            }

            return returnValue;
        }
    }
}
