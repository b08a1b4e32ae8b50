/*
 * Collects every log entry of the installer into one in-memory XML document and rewrites the whole
 * document to a file in the temp folder after each entry. Entries are built by GetLogXml, filtered
 * by the Debug and Msi switches, deep-copied, masked for passwords and connection strings, then
 * appended under a lock on the type. The file name is fixed on first use from the current
 * template, so SetLogOptionBySetupXml has to run before anything is logged for its template to
 * take effect. Write failures are swallowed, and formatting failures become an error entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Text;

namespace Installer.InstallerUtil
{
    public static class GlobalLog
    {
        /// <summary>
        /// The Level attribute stores the member name, and FireLogEvent filters by comparing it
        /// with the strings "Debug" and "Msi", so renaming those two members changes the filtering.
        /// </summary>
        public enum LogLevel
        {
            SetupLog,
            Info,
            Warning,
            Error,
            Fatal,
            Msi,
            Debug
        }

        static private string _logFileNamePriv = null;
        static private bool _isLogDebug = true;
        static private bool _isLogMsi = true;

        static private string _logFileNameTemplate = "InstLog_";
        /// <summary>
        /// Root element shared by all callers: it holds every entry added since start plus the
        /// attributes from AddLogAttribute, and it is changed only under lock(typeof(GlobalLog)).
        /// </summary>
        static readonly private XElement XInstLogStripped = new XElement(new XElement("InstLog")); //XElement cannot be set once to () so need the constructor in the call
        /// <summary>
        /// With CheckCharacters off, characters that are invalid in XML do not stop the writer;
        /// NewLineOnAttributes puts each attribute on its own line.
        /// </summary>
        static readonly private XmlWriterSettings WriterSettings = new XmlWriterSettings { Indent = true, IndentChars = "\t", NewLineChars = "\r\n", NewLineOnAttributes = true, CheckCharacters = false };

        /// <summary>
        /// Holds only the error flag of the latest LegacySetupLog call; each such call overwrites
        /// it, and the other logging paths leave it alone.
        /// </summary>
        public static bool Error = false;

        /// <summary>
        /// A missing or empty LogFileTemplate keeps the current template; a Switch element that is
        /// present resets both switches, each to on unless its child says exactly "Off".
        /// </summary>
        public static void SetLogOptionBySetupXml(XElement xLogOption)
        {
            if (xLogOption == null) return;
            XElement xLogFileTemplate = xLogOption.Element("LogFileTemplate");
            if (xLogFileTemplate != null)
            {
                string name = xLogFileTemplate.Value;
                if (name != null && name != String.Empty) _logFileNameTemplate = name;
            }
            XElement xLogSwitch = xLogOption.Element("Switch");
            if (xLogSwitch != null)
            {
                _isLogDebug = CheckSwitchOnOff(xLogSwitch, "Debug");
                _isLogMsi = CheckSwitchOnOff(xLogSwitch, "Msi");
            }
        }

        static private bool CheckSwitchOnOff(XElement xLogSwitch, string nameOfSwitch)
        {
            XElement xSwitchElement = xLogSwitch.Element(nameOfSwitch);
            if (xSwitchElement != null)
            {
                string flag = xSwitchElement.Value;
                if (flag != null && flag != String.Empty)
                {
                    if (flag == "On") return true;
                    if (flag == "Off") return false;
                    // The comparison is case-sensitive, so "on" or "off" lands here, is logged as
                    // an error with the switch element attached, and leaves the switch on.
                    Log("SetLogOptionBySetupXml function", LogLevel.Error, "In setup.xml. <Log> switch should contains value either On or Off, now it contains invalid value. Attach the LogSwitch part of setup.xml", xLogSwitch);
                    return true; //default 
                }
            }
            return true;
        }

        public static string GetLogFileName()
        {
            return logFileName;
        }

        static private string logFileName
        {
            get
            {
                // The name is built once and cached, so all entries of one run go to the same
                // file.
                if (_logFileNamePriv != null) return _logFileNamePriv;

                DateTimeOffset dateTime = DateTime.Now;
                // The format adds its own underscore, so the default template gives a name
                // starting "InstLog__", followed by local year-month-day, an underscore, and
                // hour'minute'second, none of them zero-padded.
                _logFileNamePriv = Path.GetTempPath() + String.Format("{0}_{1}-{2}-{3}_{4}'{5}'{6}.xml", 
                    _logFileNameTemplate, dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
                return _logFileNamePriv;
            }
            set
            {
                // Because the getter creates a name on its first read, a value assigned after
                // anything has been logged is ignored.
                if (_logFileNamePriv != null)/* logFileName can change once*/ return;
                _logFileNamePriv = value;
            }
        }

        public static void LegacySetupLog(string msg, bool errorFromCaller)
        {
            Error = errorFromCaller;
            if (Error) Log("LegacySetupLog", LogLevel.Error, msg, null);
            else Log("LegacySetupLog", LogLevel.SetupLog, msg, null);
        }

        /// <summary>
        ///  Add initial custom static attributes for later Logging.
        /// </summary>
        /// <param name="propertyName">string as name of the XAttribute to be added to logging</param>
        /// <param name="propertyValue">string as value of the XAttribute, corresponding to propertyName </param>
        public static void AddLogAttribute(string propertyName, string propertyValue)
        {
            try
            {
                // The XAttribute constructor rejects a null value or an invalid name, and adding a
                // name that is already on the root throws; all three cases are logged at Debug
                // level, and root attributes never go through the masking.
                XAttribute prop = new XAttribute(propertyName, propertyValue);
                lock (typeof(GlobalLog)) GlobalLog.XInstLogStripped.Add(prop);
            }
            catch (Exception ex)
            { 
                Log("LogSystem",LogLevel.Debug,"AddLogAttribute has exception" + ex,null);
            }
        }

        // Deprecated format options: 1) {{0}} as string, 2) ---Ex or 3) ,---Ex
        #region Error Methods 
        public static void LogError(string format, params object[] args) //Deprecated format option 1
        {
            // Formats with string.Format, so placeholders without arguments or a lone brace fail
            // formatting and are turned into an error entry by ProduceErrorOnFailedLogStatement.
            Log(LogLevel.Error, null, format, args);
        }

        public static void LogError(Exception ex, string format, params object[] args)//Deprecated format option 2
        {
            Log(LogLevel.Error, ex, format, args);
        }
        #endregion

        #region Second Tier methods
        public static void Log(LogLevel level, string format, params object[] args) //Deprecated format option 1
        {
            Log(level, null, format, args);
        }
        #endregion

        #region Main methods

        /// <summary>
        /// Generic log method will your 'usual' set of parameters.
        /// This method takes a format string and formats the inputs via string.Format
        /// Exceptions are logged with their standard Exception.ToString() overload.
        /// </summary>
        /// <param name="level">GlobalLog.LogLevel</param>
        /// <param name="ex">Optional Exception</param>
        /// <param name="format">Format string for log message</param>
        /// <param name="args">Optional Parameters for format string</param>
        public static void Log(LogLevel level, Exception ex, string format, params object[] args)
        {
            // Errors from _Log, such as a FormatException from a bad format string, are caught
            // here, and the entry is replaced by one carrying the raw format string and the
            // exception text.
            try
            {
                _Log(level, ex, format, args);
            }
            catch (Exception ex2)
            {
                ProduceErrorOnFailedLogStatement(ex2, format);
            }
        }

        private static void ProduceErrorOnFailedLogStatement(Exception ex, string format)
        {
            StringBuilder msg = new StringBuilder();
            try
            {
                msg.AppendLine("GlobalLog.Log encountered a problem. This is a developer problem and should not occur in the field.");
                msg.AppendFormat("Log message '{0}'. Problem details: {1}", format, ex);
                msg.AppendLine();

                XElement xlog = GetLogXml("Global Log", LogLevel.Error, msg.ToString(), null);
                FireLogEvent(xlog);
            }
            catch (Exception ex2)
            {
                // The fallback call has no arguments, so its formatting cannot fail, but an
                // exception from it is no longer caught and reaches the caller of Log.
                _Log(LogLevel.Error, ex2, "Total Faulre of Logging.");
            }
        }

        private static void _Log(LogLevel level, Exception ex, string format, params object[] args)
        {
            // With format "Copy {0}", argument "a.txt" and an exception whose message is "denied"
            // and which has no inner exception, the message becomes "Copy a.txt - Problem details:
            // denied", then a newline and the full exception text; with an inner exception, that
            // exception's text is added as extra details.
            string msg = string.Format(format, args);
            if (ex != null)
            {
                if (ex.InnerException == null)
                    msg = string.Format("{0} - Problem details: {1}\n{2}", msg, ex.Message, ex);
                else
                    msg = string.Format("{0} - Problem details: {1}, extra details: {2}\n{3}", msg, ex.Message, ex.InnerException, ex);
            }

            XElement xlog = GetLogXml("Anonymous", level, msg, null);
            FireLogEvent(xlog);
        }
        
        /// <summary>
        /// These overloads use the message as given, with no string.Format and no catch, and can
        /// attach an XML element as a child of the entry.
        /// </summary>
        public static void Log(LogLevel level, string msg, XElement attached)
        {
            XElement xlog = GetLogXml("Anonymous", level, msg, attached);
            FireLogEvent(xlog);
        }

        public static void Log(string senderName, LogLevel level, string msg, XElement attached)
        {
            XElement xlog = GetLogXml(senderName, level, msg, attached);
            FireLogEvent(xlog);
        }

        public static void Log(object caller, LogLevel level, string msg, XElement attached)
        {
            XElement xlog = GetLogXml(caller.GetType().ToString(), level, msg, attached);
            FireLogEvent(xlog);
        }

        private static XElement GetLogXml(string callerName, LogLevel level, string msg, XElement xAttach)
        {
            string ts = String.Format("{0}-{1}-{2} {3}:{4}:{5}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            XElement xLog = new XElement(
                "Log",
                new XAttribute("Sender", callerName),
                new XAttribute("Level", level),
                new XAttribute("Time", ts));
            if (msg != null) xLog.Add(new XAttribute("Message", msg));
            if (xAttach != null) xLog.Add(xAttach);
             
            return xLog;
        }

        /// <summary>
        /// Applies three checks to the given element, then repeats them on each child, so every
        /// level of an attached tree is covered. An attribute whose name="value" text contains a
        /// marker has its value masked, so pwd="x" matches "Pwd=\"" case-insensitively and becomes
        /// "*****". An element whose name contains a marker loses its whole content, child elements
        /// included, so "Passphrase" matches "phrase". If the element has non-blank text, each leaf
        /// below it containing a pattern such as "-P " or "User Id=" is masked.
        /// </summary>
        private static void StripSensitiveContent(XElement msg)
        {
            if (msg == null)
                return;

            foreach (XAttribute attribute in msg.Attributes())
            {
                StripXAttribute(attribute, "Password=\"");
                StripXAttribute(attribute, "Password1=\"");
                StripXAttribute(attribute, "Password2=\"");
                StripXAttribute(attribute, "Password3=\"");
                StripXAttribute(attribute, "Pwd=\"");
                StripXAttribute(attribute, "ConnectionString=\"");
                StripXAttribute(attribute, @"Password>");//For script commands stored in attribute value. Ex) Process Command="cmd /c sqlcmd -d " Arguments="-U LogDbUsr -P abc123" 
                StripXAttribute(attribute, @"Pwd>");      //This attribute stripping just cations the sensitive content from the string
                StripXAttribute(attribute, @"connectionString>"); //Keep in mind that combination with XElement stripping may produce duplicated log content logic(see XElement stipping)
                StripXAttribute(attribute, @"Pwd=");
            }

            // Do string matches for known 
            StripXElement(msg, @"Password");
            StripXElement(msg, @"Password1");
            StripXElement(msg, @"Password2");
            StripXElement(msg, @"Password3");
            StripXElement(msg, @"Pwd");
            StripXElement(msg, @"connectionString");
            StripXElement(msg, @"phrase");

            if (!String.IsNullOrWhiteSpace(msg.Value))
            {
                var listChildElements = GetListOfChildElements(msg);
                if (listChildElements.Count > 0)
                {
                    foreach (var xElement in listChildElements)
                    {
                        StripXElementValue(xElement, @"Password=");
                        StripXElementValue(xElement, @"Pwd=");
                        StripXElementValue(xElement, @"Password=N'");
                        StripXElementValue(xElement, @"User Id=");
                        StripXElementValue(xElement, @"Uid=");
                        StripXElementValue(xElement, @"-P ");
                        StripXElementValue(xElement, @"-U ");
                    }
                }
            }

            foreach (XElement element in msg.Elements())
            {
                StripSensitiveContent(element);
            }
        }

        //Helper for stripping 
        private static List<XElement> GetListOfChildElements(XElement inElement)
        {
            // Returns the leaves under an element, or the element itself when it has no child
            // elements: <A><B/><C><D/></C></A> gives B and D.
            List<XElement> listChildElements = new List<XElement>();
            if (!inElement.HasElements)
            {
                listChildElements.Add(inElement);
            }
            else
            {
                foreach (var xElement in inElement.Elements())
                {
                    listChildElements.AddRange(GetListOfChildElements(xElement));
                }    
            }

            return listChildElements;
        }

        private static void StripXAttribute(XAttribute inAttribute, string stripString)
        {   // If we have a string index >= 0 then we have stripstring, so need to strip it.
            if (inAttribute.ToString().IndexOf(stripString, StringComparison.OrdinalIgnoreCase) >= 0 && !string.IsNullOrEmpty(inAttribute.Value))
                inAttribute.Value = "*****";
        }

        private static void StripXElement(XElement inElement, string stripString)
        {
            if (inElement.Name.ToString().IndexOf(stripString, StringComparison.OrdinalIgnoreCase) >= 0 && !string.IsNullOrEmpty(inElement.Value))
                inElement.Value = "*****";
        }

        private static void StripXElementValue(XElement inElement, string stripString)
        {
            if (!String.IsNullOrWhiteSpace(inElement.Value) && inElement.Value.IndexOf(stripString, StringComparison.OrdinalIgnoreCase) >= 0)
                inElement.Value = "*****";
        }

        private static void FireLogEvent(XElement xLog)
        {
            // Filtering happens before copying, so entries for a switched-off Debug or Msi level
            // are neither kept in memory nor written.
            if (xLog.Attribute("Level").Value == "Debug" && !_isLogDebug) return;
            if (xLog.Attribute("Level").Value == "Msi" && !_isLogMsi) return;

            // The deep copy keeps the masking from changing an element that the caller attached
            // and may still use.
            XElement xLogStripped = new XElement(xLog);

            StripSensitiveContent(xLogStripped);

            // The entry stays in the root even if the write below fails, so the next successful
            // write includes it.
            lock (typeof(GlobalLog)) XInstLogStripped.Add(xLogStripped);
            
            try
            {               
                lock (typeof(GlobalLog))
                {
                    // The whole document is rewritten for every entry, so each write takes time in
                    // proportion to everything logged so far.
                    using (XmlWriter writer = XmlWriter.Create(logFileName, WriterSettings))
                    {
                        XInstLogStripped.WriteTo(writer);
                        writer.Close();
                    }
                }
            }
            catch (Exception)
            { 
                //If Log has permission problem, just skip log
            }
        }       
   
        #endregion      
    }
}
