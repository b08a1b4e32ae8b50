using System;
using System.Collections.Generic;
using System.Diagnostics;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Log
{
    /// <summary>
    /// The program's log. Entries are kept for the log view, raised through Logged and written
    /// to the trace listeners. Jobs write from their own threads, so access is locked; Logged is
    /// raised on the writer's thread.
    /// </summary>
    public sealed class Logger : ILogger
    {
        private static readonly Logger _instance = new Logger();

        private readonly object _syncLock = new object();
        private readonly List<Log> _logs = new List<Log>();

        private Logger()
        {
        }

        public static Logger Instance
        {
            get { return _instance; }
        }

        public event Action<Log> Logged;

        /// <summary>
        /// A copy of the entries written so far.
        /// </summary>
        public IEnumerable<Log> Logs
        {
            get
            {
                lock (_syncLock)
                {
                    return _logs.ToArray();
                }
            }
        }

        public void Write(Log log)
        {
            lock (_syncLock)
            {
                _logs.Add(log);
            }

            Trace.WriteLine(log.ToString());

            var logged = Logged;
            if (logged != null)
            {
                logged(log);
            }
        }

        public void Write(string message, LogType logType)
        {
            Write(new Log { Message = message, LogType = logType, DateTime = DateTime.Now });
        }

        public void Write(string message, string componentType, Module module, LogType logType)
        {
            Write(new Log { Message = message, ComponentType = componentType, Module = module, LogType = logType, DateTime = DateTime.Now });
        }
    }
}
