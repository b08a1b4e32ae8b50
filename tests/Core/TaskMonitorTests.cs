using ConfigurationManager.Business.Utilities;
using Xunit;

namespace ConfigurationManager.Tests.Core
{
    public class CoreTaskMonitorTests
    {
        [Fact]
        public void AddingAKeyTwiceReplacesItAndRemoveDropsIt()
        {
            const string key = "Core.Tests.UnsavedNotePresent";
            TaskMonitor.Instance.Add(key, new TaskMonitorItem { TaskName = "first" });
            TaskMonitor.Instance.Add(key, new TaskMonitorItem { TaskName = "second" });
            Assert.Equal("second", TaskMonitor.Instance.Tasks[key].TaskName);

            TaskMonitor.Instance.Remove(key);
            Assert.False(TaskMonitor.Instance.Tasks.ContainsKey(key));
        }
    }
}
