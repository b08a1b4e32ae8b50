/*
 * Polls stored schedules and runs the tasks whose start time has passed. Each scan first refreshes
 * the name-keyed schedule table when the scan count is a multiple of 3, then calls Operate on
 * every schedule. A returned Start trigger spawns a thread that loads the tasks by the schedule's
 * id and runs the first task's command. A refresh stamps each schedule still in storage with a
 * shared cookie and drops the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;

namespace ValreNex.Scheduling
{
	public class ScheduleOperator : EverConnectedWorker
	{
		private Hashtable m_Schedules = new Hashtable();

		public ScheduleOperator(Boolean debugMode)
			: base(NomAccessor.DefaultConnectionString)
		{
			// Only used by NOM. We don't want to poll for config changes every
			// minute, just to get the updated info so they won't affect next cycle.
			TimeSpan interval;
			using (NomAccessor noma = new NomAccessor())
			{
				// The stored interval is in seconds, and in debug mode polling is never started.
				interval = TimeSpan.FromSeconds(noma.RetrieveSchedulerTimeInterval(SchedulerType.TaskSchedulingService));
			}

			if (!debugMode)
			{
				this.StartPolling(interval);
			}
		}

		public ScheduleOperator()
			: this(false)
		{ }
		#region Override methods
		protected override void ExecuteScanTask()
		{
			if (IsTimeToCheckConfig())
			{
				UpdateConfiguration();
			}

			foreach (Schedule schedule in m_Schedules.Values)
			{
				// Failures are caught per schedule, so a bad schedule or an unsupported trigger
				// action is logged and the scan goes on with the others.
				try
				{
					Trigger trigger = schedule.Operate();
					if (trigger != null)
					{
						Execute(trigger);
					}
				}
				catch (Exception x)
				{
					Utilities.ReportGeneralOperateFailure(schedule, x);
				}
			}
		}
		#endregion

		#region Private functionality: executing triggered events...
		private void Execute(Trigger trigger)
		{
			switch (trigger.Action)
			{
				case Trigger.ActionType.Start:
					// Each start runs on its own thread so a slow command doesn't hold up the
					// scan; the static counter only numbers the thread names.
					Thread start = new Thread(ExecuteStartTask);
					start.Name = "ScheduledTrigger " + s_TriggerCount++.ToString(CultureInfo.InvariantCulture);
					start.Start(trigger.Id);
					break;
				default:
					throw new ArgumentException("Only Startup triggers are supported in this product.", "trigger");
			}

		}

		private void ExecuteStartTask(Object id)
		{
			// An exception escaping this worker thread would end the process, so every failure is
			// logged instead.
			try
			{
				// Operate builds triggers from the schedule's Int32 Id, so any other payload is
				// logged and skipped.
				if (!(id is Int32))
				{
					Utilities.ReportUnknownTaskIdentifier(id);
				}
				else
				{
					IList<Task> tasks = NomAccessor.GetTasks((Int32)id);
					if (tasks != null && tasks.Count > 0)
					{
						String command = tasks[0].Command;
						InvokeCommand(command);
					}
				}
			}
			catch (Exception x)
			{	
				Utilities.ReportTaskException(id, x);
			}
		}
		#endregion

		#region Private functionality: configuration changes
		private Boolean IsTimeToCheckConfig()
		{
			return ((m_ScanCount % 3)==0);
		}

		// Updating configuration accomplished here.
		private void UpdateConfiguration()
		{
			List<Schedule> latestSchedules = QuerySchedules();
			// TickCount stamps this refresh; a schedule missing from the query keeps an older
			// cookie and is removed below.
			Int32 cookie = Environment.TickCount;
			foreach (Schedule latestSchedule in latestSchedules)
			{
				Schedule currentSchedule = m_Schedules[latestSchedule.Name] as Schedule;
				if (currentSchedule == null)
				{
					// Brand spanking new
					latestSchedule.Cookie = cookie;
					// A new schedule's first Operate call finds no saved snapshot, so it records
					// its configuration and recomputes NextStart without firing.
					m_Schedules[latestSchedule.Name] = latestSchedule;
					// Make sure the live times are set correctly,
					// otherwise next scanning interval might lead
					// to mis-triggering. 
					latestSchedule.Operate();
				}
				else
				{
					// Already here, just update the properties.
					currentSchedule.UpdateProperties(latestSchedule);
					currentSchedule.Cookie = cookie;
				}
			}

			// And remove the deleted guys, whose cookie doesn't match ours.
			RemoveDeletedSchedules(cookie);
		}

		private void RemoveDeletedSchedules(Int32 cookie)
		{
			// Names are gathered first because removing from the Hashtable while enumerating its
			// Values would throw.
			StringCollection garbage = new StringCollection();
			foreach (Schedule schedule in m_Schedules.Values)
			{
				if (schedule.Cookie != cookie)
				{
					garbage.Add(schedule.Name);
				}
			}

			foreach (String schName in garbage)
			{
				m_Schedules.Remove(schName);
			}
		}

		private List<Schedule> QuerySchedules()
		{
			return NomAccessor.GetSchedules(m_Connection, SchedulerType.TaskSchedulingService);
		}

		protected override void PostStepAfterConnectionAttempt(bool initial)
		{
			// Nothing to do.
		}
		#endregion

		#region Command execution

		private static void InvokeCommand(string command)
		{
			// This is the only supported command for task scheduling right now... 
			if (command.StartsWith(c_CommandPrefixSql, StringComparison.OrdinalIgnoreCase))
			{
				// Only commands that begin with "SQL: ", in any case, run; "sql: X" executes "X",
				// and other commands are ignored.
				string sql = command.Substring(c_CommandPrefixSql.Length);
				using (NomAccessor noma = new NomAccessor())
				{
					noma.ExecuteTextCommand(sql);
				}
			}
		}
		#endregion

		#region Constants
		private const string c_CommandPrefixSql = "SQL: ";
		#endregion

		#region Private member variables
		private static Int32 s_TriggerCount;
		#endregion
	}
}
