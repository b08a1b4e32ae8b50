/*
 * Sets a page's cultures either from the browser's Accept-Language list or from the server
 * settings, and hands out a matching currency format. The constructor chosen records which mode is
 * in use, and CurrencyFormat follows that mode.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Threading;
using System.Globalization;

namespace ValreNex.Internationalization
{
    /// <summary>
    /// Summary description for WebInternationalization.
    /// </summary>
    public class WebRegionalizationManager
    {
        public static RegionalizationManager ServerCultureInfo
        {
            get { return RegionalizationManager.Instance; }
        }

        private bool fromServer = false;

        /// <summary>
        /// Takes the first language entry that yields a culture, so the browser's order decides.
        /// The page gets that culture as UICulture and a specific culture as Culture; for example,
        /// "fr" becomes "fr-FR". Unknown names throw ArgumentException and are skipped. If no entry
        /// works, the page is left as it was.
        /// </summary>
        public WebRegionalizationManager(System.Web.UI.Page page, HttpRequest request)
        {
            fromServer = false;
            if (request.UserLanguages != null && request.UserLanguages.GetLength(0) > 0)
            {
                String[] languages = request.UserLanguages;
                for (int i = 0; i < languages.Length; i++)
                {
                    string userLanguage = languages[i];
                    try
                    {
                        CultureInfo ci = GetClientCultureInfo(userLanguage, true);
                        if (ci != null)
                        {
                            page.UICulture = ci.Name;
                            page.Culture = CultureInfo.CreateSpecificCulture(ci.Name).Name;
                            break;
                        }
                    }
                    catch (ApplicationException) {}
                    catch (ArgumentException) {}
                }
            }
        }
        public WebRegionalizationManager(Page page)
        {
            fromServer = true;
            // CurrentCulture is set only when the installed culture is specific, because a neutral
            // culture cannot be assigned to it.
            if(!CultureInfo.InstalledUICulture.IsNeutralCulture)
                Thread.CurrentThread.CurrentCulture = CultureInfo.InstalledUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
            page.UICulture = ServerCultureInfo.UICulture.Name;
            page.Culture = ServerCultureInfo.Culture.Name;
        }

        /// <summary>
        /// In server mode, the symbol argument is ignored and the configured format is returned.
        /// Otherwise, the thread culture is cloned so the symbol goes on a writable copy.
        /// </summary>
        public NumberFormatInfo CurrencyFormat(string symbol)
        {
            if (!fromServer)
            {
                var ci = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
                ci.NumberFormat.CurrencySymbol = symbol;
                return ci.NumberFormat;
            }
            else
                return ServerCultureInfo.CurrencyFormat();
        }

        /// <summary>
        /// Strips a quality suffix, so "en-US;q=0.8" becomes "en-US".
        /// </summary>
        private static CultureInfo GetClientCultureInfo(string userLanguage, bool useUserOverride)
        {
            int i = userLanguage.IndexOf(";");
            if (i != -1)
            {
                userLanguage = userLanguage.Substring(0, i);
            }

            CultureInfo ci = new CultureInfo(userLanguage, useUserOverride);
            return ci;
        }
    }
}
