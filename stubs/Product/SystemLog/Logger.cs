// Stand-in for the product's ValreNex.SystemLog library (the product's system log writer),
// which is not available. Only the members its callers use (005 Utilities, 006 IoneUserData).
// Entries are written to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace ValreNex.SystemLog
{
    /// <summary>Priority of a system log entry.</summary>
    public enum LogPriority
    {
        Notice,
        MajorInformational
    }

    /// <summary>Writes entries to the system log (here: the trace listeners).</summary>
    public static class Logger
    {
        public static void Write(LogPriority priority, string target, string message)
        {
            Trace.WriteLine(Format(priority, target, message));
        }

        public static void Write(LogPriority priority, string target, string message, Exception ex)
        {
            Trace.WriteLine(Format(priority, target, message) + (ex != null ? Environment.NewLine + ex : string.Empty));
        }

        private static string Format(LogPriority priority, string target, string message)
        {
            return string.Format("{0:u} [{1}] {2}: {3}", DateTime.Now, priority, target ?? string.Empty, message);
        }
    }
}
