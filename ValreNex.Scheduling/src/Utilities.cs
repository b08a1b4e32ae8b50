/*
 * Formats scheduler failures into messages and writes them to the system log at Notice priority
 * under one target name. A null schedule or id prints as "null", and only task failures pass the
 * exception itself to the logger.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ValreNex.SystemLog;

namespace ValreNex.Scheduling
{
	class Utilities
	{
		/// <summary>
		/// The private constructor keeps this a holder of static helpers.
		/// </summary>
		private Utilities()
		{ }

		#region SystemLog utilities
		private const String c_SystemLogTarget = "ION Task Scheduler";
		
		public static void ReportUnknownTaskIdentifier(Object id)
		{
			String message = String.Format(
				"Task will not be executed as identifier is not recognized: {0}",
				id == null ? "null" : id.ToString());

			Logger.Write(LogPriority.Notice, c_SystemLogTarget, message);
		}

		public static void ReportGeneralOperateFailure(Schedule schedule, Exception ex)
		{
			String message = String.Format(
				"The following error occurred while operating on schedule {0}: {1}",
				schedule == null ? "null" : schedule.Name, ex.Message);

			Logger.Write(LogPriority.Notice, c_SystemLogTarget, message);
		}

		public static void ReportConnectionFailure(String connectionString, Exception exception, Boolean initial)
		{
			String message = String.Format(
				"Failed to {0} to database using this connection string {1}.",
				initial ? "connect" : "restore connection", RemovePassword(connectionString));

			Logger.Write(LogPriority.Notice, c_SystemLogTarget, message);
		}

		internal static void ReportTaskException(Object task, Exception ex)
		{
			String message = String.Format(
				"The following error occurred while executing task {0}: {1}",
				task == null ? "null" : task.ToString(), ex.Message);

			Logger.Write(LogPriority.Notice, c_SystemLogTarget, message, ex);
		}

		private static String RemovePassword(String connectionString)
		{
			try
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = connectionString;
				// Both key spellings are removed; a string the builder can't parse yields an empty
				// string, so nothing unparsed reaches the log.
				builder.Remove("Password");
				builder.Remove("Pwd");
				return builder.ConnectionString;
			}
			catch (ArgumentException)
			{
				return String.Empty;
			}
		}
		#endregion 
	}
}
