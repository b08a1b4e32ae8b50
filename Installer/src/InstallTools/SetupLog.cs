using Installer.InstallerUtil;

namespace Installer.InstallTools
{
    //This SetupLog class is to reduce need of changes in installer from previous to current version.
    public static class SetupLog
    {
        /// <summary>
        /// Each call also overwrites GlobalLog.Error, with false for this overload.
        /// </summary>
        public static void Write(string logEntry)
        {
            GlobalLog.LegacySetupLog(logEntry, false);
        }
        public static void Write(string logEntry, bool error)
        {
            GlobalLog.LegacySetupLog(logEntry, error);
        }
      }
}
