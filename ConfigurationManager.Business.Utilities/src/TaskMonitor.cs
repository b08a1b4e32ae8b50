using System;
using System.Collections.Generic;

namespace ConfigurationManager.Business.Utilities
{
    /// <summary>
    /// The program's running and pending tasks by key ("CurrentOperation", "LoadFromArchive",
    /// "UnsavedNotePresent", "ArchiveLoadedAndUnSaved"); the program asks before closing while
    /// any is present.
    /// </summary>
    public class TaskMonitor
    {
        private static readonly TaskMonitor _instance = new TaskMonitor();

        private TaskMonitor()
        {
            Tasks = new Dictionary<string, TaskMonitorItem>();
        }

        public static TaskMonitor Instance
        {
            get { return _instance; }
        }

        public Dictionary<string, TaskMonitorItem> Tasks { get; private set; }

        /// <summary>
        /// Adding a key again replaces its item.
        /// </summary>
        public void Add(string key, TaskMonitorItem item)
        {
            Tasks[key] = item;
        }

        public void Remove(string key)
        {
            Tasks.Remove(key);
        }
    }

    public class TaskMonitorItem
    {
        public string TaskName { get; set; }

        public string DisplayName { get; set; }

        public DateTime TimeAdded { get; set; }
    }
}
