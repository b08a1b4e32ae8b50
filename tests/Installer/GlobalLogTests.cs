/*
 * Checks the XML log that GlobalLog appends to. Each test tags what it writes with a fresh GUID
 * marker, reloads the whole log file, and picks the last Log element whose Message contains that
 * marker, so entries from earlier runs or other tests don't interfere. The tests cover level and
 * sender attributes, password masking in attached XML, the Debug switch, and CommonClass's
 * resource-based formatting.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Installer.InstallerUtil;
using Installer.InstallTools;
using Xunit;

namespace ConfigurationManager.Tests.Setup
{
    /// <summary>
    /// 019: GlobalLog writes every entry into its XML log file in the temp folder, masking
    /// credentials; CommonClass formats its log strings from the embedded LogStrings resources.
    /// </summary>
    public class GlobalLogTests
    {
        /// <summary>
        /// Reloads the file on every call, so it sees entries written since the last lookup. It
        /// returns null when nothing matches, and a missing Message attribute is read as an empty
        /// string rather than throwing.
        /// </summary>
        private static XElement FindEntry(string marker)
        {
            XElement log = XElement.Load(GlobalLog.GetLogFileName());
            return log.Elements("Log").LastOrDefault(e => ((string)e.Attribute("Message") ?? "").Contains(marker));
        }

        [Fact]
        public void Log_WritesEntryWithLevelSenderAndFormattedMessage()
        {
            string marker = Guid.NewGuid().ToString("N");

            // The format arguments are applied before storing, so the message reads "Disk D: is
            // nearly full (<marker>)", which is the text looked up below.
            GlobalLog.Log(GlobalLog.LogLevel.Warning, "Disk {0} is nearly full ({1})", "D:", marker);
            // The second argument true is expected to land as Level Error with Sender
            // LegacySetupLog, as asserted below.
            SetupLog.Write("Setup " + marker, true);

            XElement entry = FindEntry("Disk D: is nearly full (" + marker + ")");
            Assert.NotNull(entry);
            Assert.Equal("Warning", (string)entry.Attribute("Level"));
            Assert.Equal("Anonymous", (string)entry.Attribute("Sender"));
            XElement setupEntry = FindEntry("Setup " + marker);
            Assert.Equal("Error", (string)setupEntry.Attribute("Level"));
            Assert.Equal("LegacySetupLog", (string)setupEntry.Attribute("Sender"));
            // The Error-level entry written through SetupLog above is expected to set the static
            // GlobalLog.Error flag.
            Assert.True(GlobalLog.Error);
        }

        [Fact]
        public void Log_MasksPasswordsInAttachedElements()
        {
            string marker = Guid.NewGuid().ToString("N");
            var attached = new XElement("Database",
                new XAttribute("Pwd", "secret1"),
                new XElement("connectionString", "Server=x;Password=secret2"),
                new XElement("Name", "ION_Data"));

            // In the logged copy the Pwd attribute and the connectionString element are expected
            // to be masked, while Name passes through unchanged.
            GlobalLog.Log("Tests", GlobalLog.LogLevel.Info, "Attach " + marker, attached);

            XElement logged = FindEntry("Attach " + marker).Element("Database");
            Assert.Equal("*****", (string)logged.Attribute("Pwd"));
            Assert.Equal("*****", (string)logged.Element("connectionString"));
            Assert.Equal("ION_Data", (string)logged.Element("Name"));
            // Masking works on the logged copy only: the caller's element still holds the original
            // password.
            Assert.Equal("secret1", (string)attached.Attribute("Pwd"));
        }

        [Fact]
        public void Log_WithDebugSwitchOff_SkipsDebugEntries()
        {
            string marker = Guid.NewGuid().ToString("N");
            try
            {
                // The switch is process-wide, so the finally block turns Debug back on even if
                // logging throws. Without it, later tests would lose their debug entries.
                GlobalLog.SetLogOptionBySetupXml(XElement.Parse("<Log><Switch><Debug>Off</Debug></Switch></Log>"));
                GlobalLog.Log(GlobalLog.LogLevel.Debug, "Hidden " + marker);
                GlobalLog.Log(GlobalLog.LogLevel.Info, "Shown " + marker);
            }
            finally
            {
                GlobalLog.SetLogOptionBySetupXml(XElement.Parse("<Log><Switch><Debug>On</Debug></Switch></Log>"));
            }

            // Checked after the switch is restored: the hidden entry must never have reached the
            // file.
            Assert.Null(FindEntry("Hidden " + marker));
            Assert.NotNull(FindEntry("Shown " + marker));
        }

        [Fact]
        public void GetLogString_FormatsTheResourceTextWithItsArguments()
        {
            // LOG_EXEC_Q is a key into the embedded LogStrings resources. Only the presence of
            // each argument is checked, so the test doesn't depend on the resource wording around
            // them.
            string text = new CommonClass().GetLogString("LOG_EXEC_Q", "select 1", "ION_Network", "timeout");

            Assert.Contains("select 1", text);
            Assert.Contains("ION_Network", text);
            Assert.Contains("timeout", text);
        }
    }
}
