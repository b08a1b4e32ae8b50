/*
 * Supplies installer helpers that turn resource-table entries into display text, patch a web
 * configuration file by exact text replacement, and read files while waiting out locks. Every
 * string input first passes through RemoveWhiteSpace, which cuts it at the first NUL character.
 * The four resource getters share ReplaceNewlineReturnInFormatString to turn literal backslash
 * sequences into control characters, and they read under whatever UI culture SetCultureInfoID last
 * set on the calling thread. UpdateWebConfig reads through TryReadFile, which logs each lock retry
 * through GlobalLog.
 */
using System;
using System.Web;
using System.IO;
using Installer.InstallerUtil;
using Microsoft.Win32;

namespace Installer.InstallTools
{
    public class CommonClass : I_CommonClass
    {
        public static bool osType64bit
        {
            get
            {
                // Reads the architecture from the machine environment in the registry; only the
                // exact value "x86" reports a 32-bit system, so any other value, such as AMD64,
                // counts as 64-bit.
                RegistryKey processorArchitecture = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment");
                String architecture = (String)processorArchitecture.GetValue("PROCESSOR_ARCHITECTURE");
                if (architecture.Equals("x86")) return false;
                else return true;
            }
        }

        /// <summary>
        /// Truncates at the first NUL rather than trimming spaces: "abc\0def" becomes "abc", a
        /// string without NUL comes back unchanged, and null or empty becomes an empty string so
        /// callers can chain string methods on the result.
        /// </summary>
        public static string RemoveWhiteSpace(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            int index = value.IndexOf('\0');
            if (index >= 0)
                return value.Substring(0, index);
            else
                return value;
        }

        /// <summary>
        ///  Internal only method to make it easier for developer to mix and match newline character in GeneralStrings.resx
        ///  Programmer will not have to worry about converting newline character since newline character \n is escape sequence 
        ///  in resx file (xml standard restricts US_keyboard scancode output with '\'). 
        /// </summary>
        /// <param name="inputFormatString">Input format string may contains \r\n \n \t</param>
        /// <returns>formatted string with the escape sequences replaced by the return, newline or tab character</returns>
        private static string ReplaceNewlineReturnInFormatString(string inputFormatString)
        {
            if (string.IsNullOrEmpty(inputFormatString))
                return string.Empty;
            string result = inputFormatString;
            // Each pass splits on the two-character text backslash-r, appends a real carriage
            // return after every piece, then drops the one extra trailing character; "a\rb" as
            // text splits into "a" and "b", builds a, CR, b, CR and ends as a, CR, b, while a
            // trailing "x\r" still works because the split yields an empty last piece.
            if (result.Contains(@"\r"))
            {
                string[] newLineSplitted = result.Split(new string[] { "\\r" }, StringSplitOptions.None);
                string reusltwithNewline = "";
                foreach (string elem in newLineSplitted)
                {
                    reusltwithNewline += elem;
                    reusltwithNewline += '\r';
                }
                result = reusltwithNewline.Substring(0, reusltwithNewline.Length - 1);
            }
            // The passes run in the order \r, \n, \t, so a "\r\n" in a resource ends up as a real
            // CR LF pair.
            if (result.Contains(@"\n"))
            {
                string[] newLineSplitted = result.Split(new string[] { "\\n" }, StringSplitOptions.None);
                string reusltwithNewline = "";
                foreach (string elem in newLineSplitted)
                {
                    reusltwithNewline += elem;
                    reusltwithNewline += '\n';
                }
                result = reusltwithNewline.Substring(0, reusltwithNewline.Length - 1);
            }
            if (result.Contains(@"\t"))
            {
                string[] newLineSplitted = result.Split(new string[] { "\\t" }, StringSplitOptions.None);
                string reusltwithNewline = "";
                foreach (string elem in newLineSplitted)
                {
                    reusltwithNewline += elem;
                    reusltwithNewline += '\t';
                }
                result = reusltwithNewline.Substring(0, reusltwithNewline.Length - 1);
            }
            return result;
        }

        /// <summary>
        /// Returns false instead of throwing for any failure, including a file that stays locked
        /// through every TryReadFile attempt; the file is written only once, after all replacements
        /// are done.
        /// </summary>
        public bool UpdateWebConfig(string fileName, string custName, string companyName, string virtualRoot)
        {
            try
            {
                fileName = RemoveWhiteSpace(fileName);
                string fullFile = TryReadFile(fileName);

                custName = RemoveWhiteSpace(custName);
                companyName = RemoveWhiteSpace(companyName);
                virtualRoot = RemoveWhiteSpace(virtualRoot);
                // The customer and company names are URL-encoded before insertion, so "A&B Co" is
                // written as "A%26B+Co"; the virtual root is inserted as given.
                custName = HttpUtility.UrlEncode(custName);
                companyName = HttpUtility.UrlEncode(companyName);

                // Each replacement matches exact text, including the two leading tabs on the later
                // patterns; a file with other spacing, quoting or already-changed values passes
                // through that step unchanged and without an error.
                fullFile = fullFile.Replace(
                    "<add key=\"Customer Name\" value=\"Not set.\"/>",
                    "<add key=\"Customer Name\" value=\"" + custName + "\"/>");
                fullFile = fullFile.Replace(
                    "\t\t<add key=\"Customer ID\" value=\"Not set.\"/>", 
                    "\t\t<add key=\"Company Name\" value=\"" + companyName + "\"/>");
                // Points the CommonFiles setting at the given virtual root, so "Shop" yields the
                // value "/Shop/webcontrols".
                fullFile = fullFile.Replace(
                    "\t\t<add key=\"CommonFiles\" value=\"/RENDAVAN/webcontrols\"/>", 
                    "\t\t<add key=\"CommonFiles\" value=\"/" + virtualRoot + "/webcontrols\"/>");
                fullFile = fullFile.Replace(
                    "\t\t<add key=\"CommonFiles\" value=\"/RENDAVAN/webcontrols\"/>", 
                    "\t\t<add key=\"CommonFiles\" value=\"/" + virtualRoot + "/webcontrols\"/>");

                File.WriteAllText(fileName, fullFile);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Escapes the five XML special characters; the ampersand goes first so the ampersands
        /// introduced by later replacements are not escaped again, and "&lt;a&gt;" becomes
        /// "&amp;lt;a&amp;gt;" rather than "&amp;amp;lt;a&amp;amp;gt;".
        /// </summary>
        public string UrlEncodeString(string str)
        {
            str = RemoveWhiteSpace(str);
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("'", "&apos;");
            str = str.Replace("\"", "&quot;");
            return str;
        }


        public string GetGeneralString(string strName)
        {
            strName = RemoveWhiteSpace(strName);

            if (GeneralStrings.ResourceManager == null) throw new Exception("GeneralStrings.ResourceManager is null object");
            try
            {
                // A name with no entry in the table makes GetString return null, which comes back
                // as an empty string; MissingManifestResourceException means no resource set was
                // found for the culture or its fallback, and it is rewrapped with the requested
                // name.
                return ReplaceNewlineReturnInFormatString(GeneralStrings.ResourceManager.GetString(strName));
            }
            catch (System.Resources.MissingManifestResourceException ex)
            {
                throw new Exception("GeneralStrings Possible miss a string " + strName + " in resource : Exception " + ex.Message, ex);
            }
        }

        public string GetISDialogString(string strName)
        {
            strName = RemoveWhiteSpace(strName);

            try
            {
                return ReplaceNewlineReturnInFormatString(InstallShieldDialogs.ResourceManager.GetString(strName));
            }
            catch (ArgumentNullException ex)
            {
                throw new Exception("GetISDialogString. InstallShieldDialogs has null resource. Exception is " + ex.Message, ex);
            }
            catch (System.Resources.MissingManifestResourceException ex)
            {
                throw new Exception("GetISDialogString. InstallShieldDialogs Possible miss a string " + strName + " in resource : Exception " + ex.Message, ex);
            }
        }
        public string GetInstallerSetupLogString(string strName)
        {
            strName = RemoveWhiteSpace(strName);
            try
            {
                return ReplaceNewlineReturnInFormatString(InstallerErrors.ResourceManager.GetString(strName));
            }
            catch (ArgumentNullException ex)
            {
                throw new Exception("GetInstallerSetupLogString. InstallerErrors.ResourceManager is null", ex);
            }
            catch (System.Resources.MissingManifestResourceException ex)
            {
                throw new Exception("GetInstallerSetupLogString. InstallerErrors may miss this string " + strName + " in resource : Exception " + ex.Message, ex);
            }
        }


        public string GetLogString(string strName)
        {
            strName = RemoveWhiteSpace(strName);
            try
            {
                return ReplaceNewlineReturnInFormatString(LogStrings.ResourceManager.GetString(strName));
            }
            catch (ArgumentNullException ex)
            {
                throw new Exception("GetLogString. LogStrings.ResourceManager is null", ex);
            }
            catch (System.Resources.MissingManifestResourceException ex)
            {
                throw new Exception("GetLogString. LogStrings may miss this string " + strName + " in resource : Exception " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Looks up the entry, converts its escape sequences, then fills the placeholders, so an
        /// entry "Copied {0} files" with argument 3 gives "Copied 3 files"; an entry with more
        /// placeholders than arguments makes String.Format throw FormatException.
        /// </summary>
        public string GetLogString(string strName, params object[] Args)
        {
            string returnStr = GetLogString(strName);
            return String.Format(returnStr, Args);
        }

        /// <summary>
        /// Adds the Specified languageId to the ResourceID.  This is so an installation can change the
        /// language of its output depending on the language ID the user choose.
        /// </summary> 
        /// <param name="langID">LangugageID</param>
        public void SetCultureInfoID(int langID)
        {
            // Changes only the calling thread's UI culture, which ResourceManager uses when it is
            // not given a culture; an unknown language ID makes the CultureInfo constructor throw.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langID);
        }

        /// <summary>
        /// Tries to read a File in case the file is locked.
        /// </summary>
        /// <param name="fullFilePath"> Full Path for the file to read</param>
        /// <returns>file</returns>
        public static string TryReadFile(string fullFilePath)
        {
            // Allows five attempts in all, with a five-second pause after each locked one, so a
            // file that stays locked costs about 25 seconds before the last lock exception is
            // rethrown.
            const int tryLimit = 5;
            int tryCount = 0;
            Exception storedException = null;
            string fullFile = null;

            while (tryCount < tryLimit)
            {
                try
                {
                    fullFile = File.ReadAllText(fullFilePath);
                }
                catch (IOException exception)
                {
                    // Only sharing and lock violations are retried; any other IOException, such as
                    // a missing file, and any exception that is not an IOException leave at once.
                    if (IsFileLocked(exception))
                    {
                        storedException = exception;
                        tryCount++;
                        GlobalLog.Log(GlobalLog.LogLevel.Warning, Installer.InstallTools.LogStrings.Installation_FileLockedAttempt, fullFilePath);
                        System.Threading.Thread.Sleep(5000);
                    }
                    else throw;
                    continue;
                }
                break;
            }

            if (tryCount == tryLimit) throw storedException;
            return fullFile;
        }


        /// <summary>
        /// Checks to see if a file is locked due to writing to a webconfig or to it being opened elsewhere.
        /// </summary>
        private static bool IsFileLocked(IOException exception)
        {
            // Keeps the low 16 bits of the HRESULT, which hold the Win32 error code: 0x80070020
            // masks to 0x20, which is 32, the sharing violation, and 33 is the lock violation.
            int errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(exception) & ((1 << 16) - 1);
            return errorCode == 32 || errorCode == 33;
        }
    }
}
