/*
 * Static entry points that save, read, update and delete schedules and their tasks for the
 * task-scheduling service, each opening and disposing its own NomAccessor. Save refuses a name
 * already stored, while Update looks up the stored task by the schedule's name and rewrites both
 * with the update flag set.
 */
using System;
using System.Diagnostics;

namespace ValreNex.Scheduling
{
	public class TaskScheduler
    {
        #region private constants
        // Name of the process that manages the subscription service
        // executable.
        private const String c_SubscriptionMonitorProcessName = "IONReportSubscriptionService";
        #endregion 

        #region public properties

	    /// <summary>
	    /// Running.
	    /// </summary>
        /// <remarks>
        /// This method determines if the subscription service monitor is started.  (All of the rest of the subscription services are
        /// started via the subscrition service monitor. 
        /// </remarks>
	    public static Boolean Running
	    {
            get
            {
                Boolean bIsRunning = false;
                // Running is true when at least one local process has the monitor's name; nothing
                // else about the service is checked.
                Process[] monitorProcesses = Process.GetProcessesByName(c_SubscriptionMonitorProcessName);
                if (monitorProcesses.Length != 0)
                {
                    bIsRunning = true;
                }
	            return bIsRunning;
	        }
	    }
        #endregion

        #region public methods

		public static void Save(Schedule schedule, Task task)
		{
			String scheduleName = schedule.Name;
			using (NomAccessor noma = new NomAccessor())
			{
				if (noma.ScheduleExists(schedule.Name))
				{
					// Save only adds; an existing name raises ArgumentException, and changes to a
					// stored schedule go through Update.
					throw new ArgumentException("Schedule already exists: " + scheduleName + ".", "schedule");
				}
				noma.SaveScheduleAndTask(schedule, task, false, SchedulerType.TaskSchedulingService);
			}
		}

		public static Schedule GetSchedule(String name)
		{
			Schedule schedule = null;
			using (NomAccessor noma = new NomAccessor())
			{
				schedule = noma.GetSchedule(name, SchedulerType.TaskSchedulingService);
			}
			return schedule;
		}

		public static Task GetTask(String name)
		{
			Task task = null;
			using (NomAccessor noma = new NomAccessor())
			{
				task = noma.GetTask(name);
			}
			return task;
		}

		public static void DeleteScheduleAndTask(String name)
		{
			using (NomAccessor noma = new NomAccessor())
			{
				noma.DeleteScheduleAndTask(name);
			}
		}

		public static void Update(Schedule schedule)
		{
			String name = schedule.Name;
			// The task is read through a separate accessor before the save opens its own.
			Task task = TaskScheduler.GetTask(name);

			using (NomAccessor noma = new NomAccessor())
			{
				noma.SaveScheduleAndTask(schedule, task, true, SchedulerType.TaskSchedulingService);
			}
		}        
        #endregion
    }
}
