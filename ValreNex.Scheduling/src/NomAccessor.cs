namespace ValreNex.Scheduling
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using ValreNex.Utilities;
    

    /// <summary>
    /// Class NomAccessor encapsulates operations to the SQL server database related to scheduled tasks.
    /// </summary>
    public class NomAccessor : SqlStore
    {
        /// <summary>
        /// Time base to use in the database. 12/30/1899 is the default in VB6.
        /// </summary>
        public static DateTime VB6BaseDate = new DateTime(1899, 12, 30);

        private const string c_AddedState = "Added";
        private const string c_Id = "ID";
        private const string c_RecurDateType = "RecurDateType";
        private const string c_RecurDateWeek = "RecurDateWeek";
        private const string c_RecurTimeStart = "RecurTimeStart";
        private const string c_RecurTimeEnd = "RecurTimeEnd";
        private const string c_RecurDateFreq = "RecurDateFreq";
        private const string c_RecurDateOffset = "RecurDateOffset";
        private const string c_RecurDateDuration = "RecurDateDuration";
        private const string c_StartDate = "StartDate";
        private const string c_Enabled = "Enabled";
        private const string c_State = "State";
        private const string c_Days = "Days";
        private const string c_Name = "Name";
        private const string c_Command = "Command";
        private const string c_Description = "Description";
        private const string c_Weekly = "Weekly";
        private const string c_Monthly = "Monthly - Day of Month";
        private const string c_MonthlyDow = "Monthly - Day of Week";
        private const string c_Daily = "Daily";
        private const string c_Hourly = "Hourly";
        private const string c_Once = "Once";
        /// <summary>
        /// Each row is one schedule-task link. The inner joins drop schedules that have no
        /// ScheduleTaskMap row, and a schedule mapped to two tasks comes back twice. The Name
        /// column in this result is the task's name, t.Name, which GetScheduleFromTableRow uses as
        /// the schedule name.
        /// </summary>
        private const string c_SelectScedulesQuery =
            "SELECT e.ID, e.RecurDateType, e.RecurDateWeek, e.RecurTimeStart, e.RecurTimeEnd, e.RecurDateFreq, " +
            "e.RecurDateOffset, e.RecurDateDuration, e.StartDate, e.Enabled, e.State, e.Days, t.Name " +
            "FROM dbo.Schedule as e " +
                "INNER JOIN dbo.Scheduler as r ON e.SchedulerID = r.ID " +
                "INNER JOIN dbo.ScheduleTaskMap as st on st.ScheduleID = e.ID " +
                "INNER JOIN dbo.Task as t on st.TaskID = t.ID " +
            "WHERE r.Name = @SchedulerName";

        private const string c_SelectScedulesQuerySingle =
            "SELECT e.ID, e.RecurDateType, e.RecurDateWeek, e.RecurTimeStart, e.RecurTimeEnd, e.RecurDateFreq, " +
            "e.RecurDateOffset, e.RecurDateDuration, e.StartDate, e.Enabled, e.State, e.Days, t.Name " +
            "FROM dbo.Schedule as e " +
                "INNER JOIN dbo.Scheduler as r ON e.SchedulerID = r.ID " +
                "INNER JOIN dbo.ScheduleTaskMap as st on st.ScheduleID = e.ID " +
                "INNER JOIN dbo.Task as t on st.TaskID = t.ID " +
            "WHERE r.Name = @SchedulerName " +
            "AND t.Name = @ScheduleName";
        /// <summary>
        /// SCOPE_IDENTITY returns the identity created by this INSERT in this scope, so identities
        /// made by triggers or other sessions are not returned. RecurTimeEnd, RecurDateFreq,
        /// RecurDateOffset and RecurDateDuration are not written here. When they read back as NULL,
        /// GetScheduleFromTableRow uses TimeSpan.Zero for the end time and 1 for the others.
        /// </summary>
        private string c_InsertScheduleCommand =
            "INSERT INTO dbo.Schedule (SchedulerID, RecurDateType, RecurDateWeek, RecurTimeStart, StartDate, Enabled, State, Days, Name) " +
            "VALUES (@SchedulerId, @RecurDateType, @RecurDateWeek,  @RecurTimeStart, @StartDate, @Enabled, @State, @Days, @Name); " +
            " SELECT ID FROM dbo.Schedule WHERE (ID = SCOPE_IDENTITY())";
        /// <summary>
        /// Same SCOPE_IDENTITY pattern as c_InsertScheduleCommand; ExecuteScalar returns the new
        /// Task ID.
        /// </summary>
        private string c_InsertTaskCommand =
            "INSERT INTO dbo.Task (Name, ProgID, Type, Description, Command) " +
            "VALUES (@Name, @ProgId, @Type, @Description, @Command); " +
            " SELECT ID FROM dbo.Task WHERE (ID = SCOPE_IDENTITY())";
        private string c_InsertScheduleTaskMapCommand =
            "INSERT INTO dbo.ScheduleTaskMap (ScheduleID, TaskID) VALUES (@ScheduleId, @TaskId)";

        private static object s_StringAccessGuard = new object();
        private static string s_ConnectionString;

        /// <summary>
        /// Significant (maximum value) date in SQL Server is 31 Dec 9999. However,
        /// datastime object must declared with "unspecified" kind to be used in SQL queries.
        /// Assigning Local or UTC to a kind makes it incopatible with SQL Server.
        /// </summary>
        public static DateTime MinDateValue = (DateTime)System.Data.SqlTypes.SqlDateTime.MinValue;
        /// <summary>
        /// These bounds are the limits of the SQL Server datetime type; MinValue is 1 January 1753.
        /// </summary>
        public static DateTime MaxDateValue = (DateTime)System.Data.SqlTypes.SqlDateTime.MaxValue;


        /// <summary>
        /// Initializes a new instance of the <see cref="NomAccessor"/> class.
        /// </summary>
        public NomAccessor()
            : base(NomAccessor.DefaultConnectionString)
        {
        }

        /// <summary>
        /// Default Connection String config value from database for server.
        /// </summary>
        public static string DefaultConnectionString
        {
            get
            {
                // The outer test skips the lock once the string is cached. The inner test lets
                // only one thread call Configurator.GetConnectionString. If that call returns
                // null, nothing is cached and the next access tries again.
                if (s_ConnectionString == null)
                {
                    lock (s_StringAccessGuard)
                    {
                        if (s_ConnectionString == null)
                        {
                            s_ConnectionString =
                                Configurator.GetConnectionString("IONNetwork");
                        }
                    }
                }

                return s_ConnectionString;
            }
        }

        #region "SELECT from DB"
        /// <summary>
        /// Retreive all schedules for the current connection.
        /// </summary>
        /// <param name="connection">Connection to use to query the database.</param>
        /// <param name="schedulerType">Type of the schedule to retrieve.</param>
        /// <returns>The list of schedules retrieved from the database for the current connection.</returns>
        public static List<Schedule> GetSchedules(
            SqlConnection connection,
            SchedulerType schedulerType)
        {
            List<Schedule> schedules = new List<Schedule>();
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = c_SelectScedulesQuery;
                    // The scheduler is matched by the enum member's name, so SchedulerType member
                    // names must equal the Name values in dbo.Scheduler. Renaming a member breaks
                    // every lookup for it.
                    command.Parameters.Add(new SqlParameter("SchedulerName", schedulerType.ToString()));
                    
                    using (SqlDataReader results = command.ExecuteReader())
                    {
                        while (results.Read())
                        {
                            schedules.Add(GetScheduleFromTableRow(results));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure is wrapped here, including a row rejected by
                // GetScheduleFromTableRow, so the cause may sit two InnerException levels down.
                throw new InvalidOperationException("Failed to read schedules parameters from database.", e);
            }

            return schedules;
        }

        /// <summary>
        /// Reteive a single schedule for the current connection.
        /// </summary>
        /// <param name="name">Name of the schedule to retrieve.</param>
        /// <param name="schedulerType">Type of the schedule to retrieve.</param>
        /// <returns>A schedule retrieved from the database for the current connection, or null if none was found.</returns>
        public Schedule GetSchedule(
            string name,
            SchedulerType schedulerType)
        {
            Schedule schedule = null;
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = c_SelectScedulesQuerySingle;
                    command.Parameters.Add(new SqlParameter("ScheduleName", name));
                    command.Parameters.Add(new SqlParameter("SchedulerName", schedulerType.ToString()));
                    
                    using (SqlDataReader results = command.ExecuteReader())
                    {
                        // Only the first row is used. A schedule mapped to several tasks yields
                        // one of them, with no ORDER BY fixing which.
                        if (results.Read())
                        {
                            schedule = GetScheduleFromTableRow(results);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string message = "Failed to read schedule parameters from database. " +
                    "Schedule name: " + name + ".";
                throw new InvalidOperationException(message, e);
            }

            return schedule;
        }
        /// <summary>
        /// Converts a table row with schedule data into a schedule object.
        /// </summary>
        /// <param name="results">SQL Server result set returned from a query.</param>
        /// <returns>Schedule object with the data received from the database.</returns>
        /// <exception cref="InvalidOperationException">Thrown if table row contents cannot be interpreted.</exception>
        private static Schedule GetScheduleFromTableRow(SqlDataReader results)
        {
            try
            {
                // Any failed read in this block, such as a NULL in ID, RecurDateWeek, State or
                // Name, surfaces as the InvalidOperationException below. One bad row fails the
                // whole GetSchedules call.
                int Id = results.GetInt32(results.GetOrdinal(c_Id));
                string recurType = results.GetString(results.GetOrdinal(c_RecurDateType));
                int week = results.GetInt32(results.GetOrdinal(c_RecurDateWeek));
                TimeSpan startTime = NomAccessor.AdjustTimeFromSqlDate(results.GetDateTime(results.GetOrdinal(c_RecurTimeStart)));
                // Only the date part is kept; InsertScheduleEntry also stores just the date.
                DateTime startDate = results.GetDateTime(results.GetOrdinal(c_StartDate)).Date;
                bool enabled = results.GetBoolean(results.GetOrdinal(c_Enabled));
                string state = results.GetString(results.GetOrdinal(c_State));
                // A NULL Days column becomes an empty string, never null.
                string days = String.Empty;
                if (!results.IsDBNull(results.GetOrdinal(c_Days)))
                {
                    days = results.GetString(results.GetOrdinal(c_Days));
                }
                string name = results.GetString(results.GetOrdinal(c_Name));

                int endTimeOrdinal = results.GetOrdinal(c_RecurTimeEnd);
                // A NULL end time reads as TimeSpan.Zero, that is, midnight.
                TimeSpan endTime = TimeSpan.Zero;
                if (!results.IsDBNull(endTimeOrdinal))
                {
                    endTime = NomAccessor.AdjustTimeFromSqlDate(results.GetDateTime(endTimeOrdinal));
                }

                // NULL in these three columns reads as 1. Rows written by InsertScheduleEntry
                // leave these columns out.
                int frequency = RetrieveIntegerValueFromTableRow(results, c_RecurDateFreq, 1);
                int offset = RetrieveIntegerValueFromTableRow(results, c_RecurDateOffset, 1);
                int endOffset = RetrieveIntegerValueFromTableRow(results, c_RecurDateDuration, 1);

                return new Schedule(
                    name,
                    Id,
                    enabled,
                    state,
                    NomAccessor.ConvertRecurrence(recurType),
                    startDate,
                    startTime,
                    endTime,
                    frequency,
                    offset,
                    endOffset,
                    week,
                    days);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Table row does not represent a valid schedule.", e);
            }
        }

        /// <summary>
        /// Retrieve an integer value from a table row.
        /// </summary>
        /// <param name="results">SqlDataReader that represents the query with the data.</param>
        /// <param name="columnName">The column name containing the value to retrieve.</param>
        /// <param name="defaultValueIfNull">The default value, to use if the column value is null.</param>
        /// <returns>The retrieved integer value, or the default value.</returns>
        private static int RetrieveIntegerValueFromTableRow(SqlDataReader results, string columnName, int defaultValueIfNull)
        {
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }
            if (string.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentNullException("columnName");
            }

            int columnOrdinal = results.GetOrdinal(columnName);
            int value = defaultValueIfNull;
            if (!results.IsDBNull(columnOrdinal))
            {
                value = results.GetInt32(columnOrdinal);
            }
            return value;
        }

        /// <summary>
        /// Converts database recurrence type to the corresponding enumeration.
        /// </summary>
        /// <param name="recurType">Database recurrence representation.</param>
        /// <returns>Schedule.Recurrence constant.</returns>
        private static Schedule.Recurrence ConvertRecurrence(string recurType)
        {
            if (recurType == null)
            {
                throw new ArgumentNullException("recurType");
            }

            // Matching is exact and case-sensitive. These strings must equal the RecurDateType
            // values in the database and stay in step with RecurrenceToDBSstring, so a value
            // round-trips unchanged. An unknown string throws, which GetScheduleFromTableRow
            // reports as an invalid row.
            switch (recurType)
            {
                case NomAccessor.c_Monthly:
                    return Schedule.Recurrence.MonthlyDaysOfMonth;
                case NomAccessor.c_MonthlyDow:
                    return Schedule.Recurrence.MonthlyDaysOfWeek;
                case NomAccessor.c_Weekly:
                    return Schedule.Recurrence.Weekly;
                case NomAccessor.c_Daily:
                    return Schedule.Recurrence.Daily;
                case NomAccessor.c_Hourly:
                    return Schedule.Recurrence.Hourly;
                case NomAccessor.c_Once:
                    return Schedule.Recurrence.Once;
                default:
                    throw new ArgumentException("Unknown recurrence type " + recurType, "recurType");
            }
        }
        /// <summary>
        /// Converts an recurrence enumeration to the corresponding SQL DB representation.
        /// </summary>
        /// <param name="recur">Recurrence type to convert.</param>
        /// <returns>Database recurrence representation.</returns>
        /// <exception cref="ArgumentException">Thrown if the recurrence type is not recognized.</exception>
        private static string RecurrenceToDBSstring(Schedule.Recurrence recur)
        {
            // Mirror of ConvertRecurrence. A new Recurrence member needs a case in both switches,
            // or saving or reading such a schedule throws.
            switch (recur)
            {
                case Schedule.Recurrence.Weekly:
                    return NomAccessor.c_Weekly;
                case Schedule.Recurrence.MonthlyDaysOfMonth:
                case Schedule.Recurrence.MonthlyByCalendarDay:
                    return NomAccessor.c_Monthly;
                case Schedule.Recurrence.MonthlyDaysOfWeek:
                    return NomAccessor.c_MonthlyDow;
                case Schedule.Recurrence.Daily:
                    return NomAccessor.c_Daily;
                case Schedule.Recurrence.Hourly:
                    return NomAccessor.c_Hourly;
                case Schedule.Recurrence.Once:
                    return NomAccessor.c_Once;
                default:
                    throw new ArgumentException("Unknown recurrence type " + recur.ToString(), "recur");
            }
        }
        /// <summary>
        /// Read scheduler ID from the database
        /// </summary>
        /// <returns>ID for the Ion Schedule Manager</returns>
        public int RetrieveSchedulerId(SchedulerType schedulerType)
        {
            int id;
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT ID FROM dbo.Scheduler WHERE Name = @SchedulerName";
                    command.Parameters.Add(new SqlParameter("SchedulerName", schedulerType.ToString()));

                    // ExecuteScalar returns null when no Scheduler row has this name, and
                    // Convert.ToInt32 turns null into 0. That is why 0 is reported below as a
                    // missing scheduler.
                    id = Convert.ToInt32(
                                command.ExecuteScalar(),
                                CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                string message = String.Format("Failed to retrieve ID of scheduler {0}", schedulerType);
                throw new InvalidOperationException(message, e);
            }

            if (id == 0)
            {
                throw new InvalidOperationException(string.Format("Scheduler does not exist {0}.", schedulerType));
            }

            return id;
        }

        /// <summary>
        /// Read time interval for a particular scheduler
        /// </summary>
        /// <returns>Seconds Delay for the Ion Schedule Manager</returns>
        public int RetrieveSchedulerTimeInterval(SchedulerType schedulerType)
        {
            int iTimeInterval;
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText =
                        "SELECT SecondsDelay FROM dbo.Scheduler WHERE Name = @SchedulerName";
                    command.Parameters.Add(new SqlParameter("SchedulerName", schedulerType.ToString()));

                    // Same null-to-0 conversion as in RetrieveSchedulerId. A missing scheduler and
                    // a stored SecondsDelay of 0 both end in the exception below.
                    iTimeInterval = Convert.ToInt32(
                                command.ExecuteScalar(),
                                CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                string message = string.Format(
                    "Failed to retrieve scheduler time interval from the database for scheduler {0}",
                    schedulerType.ToString());
                throw new InvalidOperationException(message, e);
            }

            if (iTimeInterval == 0)
            {
                throw new InvalidOperationException(string.Format("Scheduler does not exist {0}.", schedulerType));
            }

            return iTimeInterval;
        }


        /// <summary>
        /// Read the enabled flag for a particular scheduler
        /// </summary>
        /// <returns>True if the scheduler is enabled; false otherwise</returns>
        public bool RetrieveSchedulerEnabled(SchedulerType schedulerType)
        {
            object val;
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText =
                            "SELECT Enabled FROM dbo.Scheduler WHERE Name = @SchedulerName";
                    command.Parameters.Add(new SqlParameter("SchedulerName", schedulerType.ToString()));

                    val = command.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                string message = string.Format(
                    "Failed to retrieve scheduler enabled from the database for scheduler {0}",
                    schedulerType);
                throw new InvalidOperationException(message, e);
            }

            if (val == DBNull.Value)
            {
                throw new InvalidOperationException(string.Format("Scheduler does not exist {0}.", schedulerType));
            }

            return Convert.ToBoolean(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Read boundary tasks from the database.
        /// </summary>
        /// <returns>Boundary tasks for the Ion Schedule Manager</returns>
        public Dictionary<int, string> RetrieveBoundaryTasks()
        {
            Dictionary<int, string> boundarytasks = new Dictionary<int, string>();
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText =
                        "SELECT ID, ProgID FROM Task WHERE Type = 'Boundary'";

                    using (SqlDataReader results = command.ExecuteReader())
                    {
                        while (results.Read())
                        {
                            // The cast to string throws on a NULL ProgID, and Add throws on a
                            // repeated ID. Either one aborts the whole read with the exception
                            // below.
                            boundarytasks.Add((int)results[c_Id], (string)results["ProgID"]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Failed to read Boundry Tasks from database.", e);
            }

            return boundarytasks;
        }

        /// <summary>
        /// Read active schedules from the database - Schedule state should be active.
        /// </summary>
        /// <returns>All Active schedules for the Ion Schedule Manager</returns>
        public Dictionary<int, string> RetrieveActiveSchedules()
        {
            Dictionary<int, string> activeschedules = new Dictionary<int, string>();
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText =
                        "SELECT ID, State FROM Schedule WHERE State=@State";
                    // State holds the ScheduleState member name as text, so this is a string
                    // comparison, and every returned value is "Active".
                    command.Parameters.Add(new SqlParameter(c_State, ScheduleState.Active.ToString()));

                    using (SqlDataReader results = command.ExecuteReader())
                    {
                        while (results.Read())
                        {
                            activeschedules.Add((int)results[c_Id], (string)results[c_State]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Failed to read Active Tasks from database.", e);
            }

            return activeschedules;
        }

        /// <summary>
        /// Read scheduled tasks from the database.
        /// </summary>
        /// <returns>Scheduled tasks for the Ion Schedule Manager</returns>
        public Dictionary<int, string> RetrieveScheduledTasks(int ScheduleID)
        {
            Dictionary<int, string> scheduledtasks = new Dictionary<int, string>();
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    // Only tasks of Type 'Scheduled' that are mapped to this schedule are
                    // returned; 'Boundary' tasks come from RetrieveBoundaryTasks.
                    command.CommandText =
                        "SELECT ID, ProgID FROM Task WHERE ID IN (SELECT TaskID FROM ScheduleTaskMap " +
                              "WHERE ScheduleID=@ScheduleID) AND Type = 'Scheduled'";
                    command.Parameters.Add(new SqlParameter("ScheduleID", ScheduleID));

                    using (SqlDataReader results = command.ExecuteReader())
                    {
                        while (results.Read())
                        {
                            scheduledtasks.Add((int)results[c_Id], (string)results["ProgID"]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string message = string.Format("Failed to read Scheduled Tasks from database for scheduleID{0}.",
                                               ScheduleID);
                throw new InvalidOperationException(message, e);
            }

            return scheduledtasks;
        }
        #endregion
        #region "UPDATE DB"
        /// <summary>
        /// Update the state of a scheduled task in the database.
        /// </summary>
        public void SetScheduleState(int id, ScheduleState eState)
        {
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE Schedule set State=@NewState WHERE ID = @ScheduleID";
                    // The state is written as the enum member's name. RetrieveActiveSchedules
                    // compares against that text, and rows inserted by InsertScheduleEntry start
                    // as "Added".
                    command.Parameters.Add(new SqlParameter("NewState", eState.ToString()));
                    command.Parameters.Add(new SqlParameter("ScheduleID", id));
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                string message = string.Format("Failed to set schedule state{0} for ID{1}", eState.ToString(), id);
                throw new InvalidOperationException(message, e);
            }
        }

        /// <summary>
        /// Update the enabled flag of a scheduler in the database.
        /// </summary>
        public void SetSchedulerEnabled(SchedulerType schedulerType, bool enabled)
        {
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE dbo.Scheduler set enabled=@Enabled WHERE Name = @SchedulerName";
                    command.Parameters.Add(new SqlParameter(c_Enabled, enabled));
                    command.Parameters.Add(new SqlParameter("SchedulerName", schedulerType.ToString()));
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                string message = string.Format(
                    "Failed to set scheduler enabled from the database for scheduler {0}",
                    schedulerType.ToString());
                throw new InvalidOperationException(message, e);
            }
        }

        /// <summary>
        /// Saves a schedule and a task in the database along with the relevant information.
        /// </summary>
        /// <param name="schedule">The schedule object to save.</param>
        /// <param name="task">The task associated with the schedule object to save.</param>
        /// <param name="deleteExisting">True to delete existing entries in the database with the new information.</param>
        /// <param name="scheduleType">Type of the schedule being added.</param>
        public void SaveScheduleAndTask(Schedule schedule, Task task, bool deleteExisting, SchedulerType scheduleType)
        {
            SqlTransaction transaction = null;

            try
            {
                int schedulerId = RetrieveSchedulerId(scheduleType);
                int scheduleId = 0;
                int taskId = 0;
                // The ids are read before BeginTransaction because GetId does not set
                // command.Transaction, and SqlClient refuses to run such a command while a local
                // transaction is pending on the connection. Both lookups use the schedule's name,
                // so the task replaced is the one whose name equals the schedule's name.
                if (deleteExisting)
                {
                    scheduleId = GetScheduleId(schedule.Name);
                    taskId = GetTaskId(schedule.Name);
                }

                // The schedule, task and map rows are committed together or not at all. Every
                // command run inside this block must set this transaction.
                using (transaction = Connection.BeginTransaction())
                {
                    if (deleteExisting)
                    {
                        DeleteScheduleTaskMapEntries(scheduleId, taskId, transaction);
                        this.DeleteEntry(ScheduleOrTask.Schedule, scheduleId, transaction);
                        this.DeleteEntry(ScheduleOrTask.Task, taskId, transaction);
                    }

                    int scheduleDatabaseId = InsertScheduleEntry(schedule, schedulerId, transaction);
                    int taskDatabaseId = InsertTaskEntry(task, transaction);

                    AddScheduleTaskMapEntry(scheduleDatabaseId, taskDatabaseId, transaction);

                    transaction.Commit();
                    // Cleared after a successful commit so the catch block does not roll back a
                    // committed transaction. If Commit itself throws, the reference is still set
                    // and the catch rolls back if the transaction is still usable.
                    transaction = null;
                }
            }
            catch (Exception e)
            {
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Rollback();
                }

                string message = "Failed to save schedule and task.";
                throw new InvalidOperationException(message, e);
            }
        }

        /// <summary>
        /// Inserts a new schedule entry into the Schedule DB table.
        /// </summary>
        /// <param name="schedule">Schedule object to add to the database.</param>
        /// <param name="schedulerId">ID of the Scheduler entry in the database in the Scheduler table.</param>
        /// <param name="transaction">SQL transaction for the operation.</param>
        /// <returns>The inserted scheduler's ID.</returns>
        private int InsertScheduleEntry(Schedule schedule, int schedulerId, SqlTransaction transaction)
        {
            int scheduleId;
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = c_InsertScheduleCommand;
                    command.Parameters.Add(new SqlParameter("SchedulerId", schedulerId));
                    command.Parameters.Add(
                            new SqlParameter(NomAccessor.c_RecurDateType,
                                NomAccessor.RecurrenceToDBSstring(schedule.RecurrenceType)));
                    command.Parameters.Add(new SqlParameter(NomAccessor.c_RecurDateWeek, schedule.Week));
                    command.Parameters.Add(
                        new SqlParameter(NomAccessor.c_RecurTimeStart, AdjustTimeToSqlDate(schedule.StartTime)));
                    command.Parameters.Add(new SqlParameter(NomAccessor.c_StartDate, schedule.StartDate.Date));// The date part of the start date
                    command.Parameters.Add(new SqlParameter(NomAccessor.c_Enabled, schedule.Enabled));
                    // New rows always start in the Added state; no state from the Schedule object
                    // is written.
                    command.Parameters.Add(new SqlParameter(NomAccessor.c_State, NomAccessor.c_AddedState));
                    command.Parameters.Add(new SqlParameter(NomAccessor.c_Days, schedule.DaysString));
                    command.Parameters.Add(new SqlParameter(NomAccessor.c_Name, schedule.Name));
                    // The command must carry the pending transaction of Connection, or SqlClient
                    // rejects it.
                    command.Transaction = transaction;

                    scheduleId = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                string message = "Failed to insert schedule " + schedule.Name + ".";
                throw new InvalidOperationException(message, e);
            }

            return scheduleId;
        }

        /// <summary>
        /// Adds VB6 base date to the literal time to use that for storing the time in db.
        /// </summary>
        /// <param name="timeSpan">Time of day part for the time to use in database.</param>
        /// <returns>Full date and time to be used in the database.</returns>
        private static DateTime AdjustTimeToSqlDate(TimeSpan timeSpan)
        {
            // Stores a time of day as a datetime on the VB6 base date. For example, 14:30 becomes
            // 1899-12-30 14:30:00, which lies inside the SQL Server datetime range. A span of a
            // day or more spills into later dates: 25:00 is stored as 1899-12-31 01:00, and
            // AdjustTimeFromSqlDate reads it back as 01:00.
            DateTime result = NomAccessor.VB6BaseDate;
            result = result.Add(timeSpan);

            return result;
        }

        /// <summary>
        /// Interpret the dateTime retrieved from SQL Server as time-only string by disregarding the VB6 base.
        /// </summary>
        /// <param name="dateTime">Date and time as stored in the database.</param>
        /// <returns>Time-only TimeSpan that represents the time portion of the record's starting or stopping time.</returns>
        public static TimeSpan AdjustTimeFromSqlDate(DateTime dateTime)
        {
            // Only the time of day is kept, so the stored date part is ignored whatever it holds.
            // Any date carrying 14:30 gives 14:30:00.
            TimeSpan time = dateTime.TimeOfDay;

            return time;
        }

        /// <summary>
        /// Inserts a new task entry into the Task DB table.
        /// </summary>
        /// <param name="task">Task to add to the database.</param>
        /// <param name="transaction">SQL transaction for the operation.</param>
        /// <returns>The inserted task's ID.</returns>
        private int InsertTaskEntry(Task task, SqlTransaction transaction)
        {
            int taskId;
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = c_InsertTaskCommand;
                    command.Parameters.Add(new SqlParameter("Name", task.Name));
                    command.Parameters.Add(new SqlParameter("ProgId", task.ProgramId));
                    command.Parameters.Add(new SqlParameter("Type", task.OperationType));
                    command.Parameters.Add(new SqlParameter("Description", task.Description));
                    command.Parameters.Add(new SqlParameter("Command", task.Command));
                    command.Transaction = transaction;

                    taskId = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                string message = "Failed to insert task " + task.Name + ".";
                throw new InvalidOperationException(message, e);
            }

            return taskId;
        }

        /// <summary>
        /// Inserts a new entry into the ScheduleTaskMap DB table.
        /// </summary>
        /// <param name="scheduleId">Unique identifier for the schedule DB entry.</param>
        /// <param name="taskId">Unique identifier for the task DB entry.</param>
        /// <param name="transaction">SQL transaction for the operation.</param>
        private void AddScheduleTaskMapEntry(int scheduleId, int taskId, SqlTransaction transaction)
        {
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = c_InsertScheduleTaskMapCommand;
                    command.Parameters.Add(new SqlParameter("ScheduleId", scheduleId));
                    command.Parameters.Add(new SqlParameter("TaskId", taskId));
                    command.Transaction = transaction;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                string message =
                    "Failed to insert schedule-task map entry: " +
                    scheduleId.ToString(CultureInfo.CurrentCulture) + "-" +
                    taskId.ToString(CultureInfo.CurrentCulture) + ".";
                throw new InvalidOperationException(message, e);
            }
        }

 

        /// <summary>
        /// Initial Heartbeat (SchedulerTick) Message
        /// Add the SchedulerID and store the agent state in the Scheduler tick table.
        /// </summary>
        /// <param name="connection">Connection to the database with the values to update.</param>
        /// <param name="now">Timestamp to insert into the row representing the current information.</param>
        /// <param name="delay">Delay specified for the scheduler.</param>
        /// <param name="myID">ID for the scheduler to update.</param>
        public static void UpdateTickTable(SqlConnection connection, DateTime now, int delay, int myID)
        {
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    // Keyed on SchedulerID. The first call inserts the row with the first-scan
                    // event text; later calls only move LastScan and NextScan and leave Event as
                    // it was.
                    command.CommandText = @"
                        IF EXISTS(SELECT SchedulerID FROM SchedulerTick WHERE SchedulerID=@MyID)
	                        UPDATE SchedulerTick SET LastScan=@LastScan, NextScan=@NextScan WHERE SchedulerID=@MyID
                        ELSE
	                        INSERT SchedulerTick (SchedulerID, LastScan, NextScan, Event)
                            SELECT @MyID, @LastScan, @NextScan, @MessageEvt";
                    command.Parameters.Add(new SqlParameter("MyID", myID));
                    command.Parameters.Add(new SqlParameter("LastScan", now));
                    // NextScan is now plus delay seconds. For example, a delay of 30 with now at
                    // 10:00:00 gives 10:00:30, and a negative delay gives a NextScan before
                    // LastScan.
                    command.Parameters.Add(new SqlParameter("NextScan", now.AddSeconds(delay)));
                    // The timestamp is formatted with the current culture, since no format
                    // provider is passed.
                    command.Parameters.Add(new SqlParameter("MessageEvt", string.Format("[{0}] Scheduler first scan",
                        now)));
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                string message = string.Format("Failed to updateTickTable for id {0}", myID);
                throw new InvalidOperationException(message, e);
            }
        }
        #endregion
        #region "DELETE DB"
        /// <summary>
        /// Deletes a schedule and a task from the database.
        /// </summary>
        /// <param name="name">Name of the schedule or task to delete.</param>
        internal void DeleteScheduleAndTask(string name)
        {
            // Ids are read before the transaction starts because GetId runs its command without a
            // transaction. A name that is not found yields 0, and the deletes below then match
            // only rows whose ID is 0.
            int scheduleId = GetScheduleId(name);
            int taskId = GetTaskId(name);

            SqlTransaction transaction = null;
            try
            {
                using (transaction = Connection.BeginTransaction())
                {
                    // first delete the existing map
                    this.DeleteScheduleTaskMapEntries(scheduleId, taskId, transaction);

                    // The map rows were removed first, so no ScheduleTaskMap row still names the
                    // schedule or task deleted here.
                    this.DeleteEntry(ScheduleOrTask.Schedule, scheduleId, transaction);
                    this.DeleteEntry(ScheduleOrTask.Task, taskId, transaction);

                    transaction.Commit();
                    // Cleared after commit for the same reason as in SaveScheduleAndTask.
                    transaction = null;
                }
            }
            catch (Exception e)
            {
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Rollback();
                }

                string message = "Failed to delete schedule and task.";
                throw new InvalidOperationException(message, e);
            }
        }

        /// <summary>
        /// Deletes an entry from the database.
        /// </summary>
        /// <param name="scheduleOrTask">Whether the entry to delete is a schedule or a task.</param>
        /// <param name="id">The ID of the entry to delete.</param>
        /// <param name="transaction">SQL transaction for the operation.</param>
        public void DeleteEntry(ScheduleOrTask scheduleOrTask, int id, SqlTransaction transaction)
        {
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    // The ScheduleOrTask value picks the table. An id with no row deletes nothing
                    // and raises no error.
                    command.CommandText = ScheduleOrTask.Task == scheduleOrTask ?
                                          "DELETE FROM Task WHERE ID = @Id" :
                                              "DELETE FROM Schedule WHERE ID = @Id";
                    command.Parameters.Add(new SqlParameter("Id", id));
                    command.Transaction = transaction;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                string message = ScheduleOrTask.Task == scheduleOrTask ?
                          "Failed to delete Task entry with ID: " + id.ToString(CultureInfo.CurrentCulture) + "." :
                          "Failed to delete Schedule entry with ID: " + id.ToString(CultureInfo.CurrentCulture) + ".";
                throw new InvalidOperationException(message, e);
            }
        }

        /// <summary>
        /// Deletes entries in ScheduleTaskMap DB table.
        /// </summary>
        /// <param name="scheduleId">Unique identifier for the schedule DB entry.</param>
        /// <param name="taskId">Unique identifier for the task DB entry.</param>
        /// <param name="transaction">SQL transaction for the operation.</param>
        private void DeleteScheduleTaskMapEntries(int scheduleId, int taskId, SqlTransaction transaction)
        {
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    // The OR removes every link of this schedule and every link of this task,
                    // including links to other tasks or schedules.
                    command.CommandText =
                        "DELETE FROM ScheduleTaskMap WHERE ScheduleID = @ScheduleId OR TaskID = @TaskId";
                    command.Parameters.Add(new SqlParameter("ScheduleId", scheduleId));
                    command.Parameters.Add(new SqlParameter("TaskId", taskId));
                    command.Transaction = transaction;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                string message =
                    "Failed to delete schedule-task map entries: " +
                    scheduleId.ToString(CultureInfo.CurrentCulture) + "-" +
                    taskId.ToString(CultureInfo.CurrentCulture) + ".";
                throw new InvalidOperationException(message, e);
            }
        }
        #endregion

        #region "Schedule Task Accessors"
        /// <summary>
        /// Retrieves a task from the database.
        /// </summary>
        /// <param name="name">Name of the task to retrieve.</param>
        /// <returns>Task object with the data received from the database.</returns>
        internal Task GetTask(string name)
        {
            Task task = null;
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT Description, Command FROM dbo.Task WHERE Name = @TaskName";
                    command.Parameters.Add(new SqlParameter("TaskName", name));

                    using (SqlDataReader results = command.ExecuteReader())
                    {
                        if (results.Read())
                        {
                            task = GetTaskFromTableRow(name, results);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string message = "Failed to read task parameters from database. " +
                    "Task name: " + name + ".";
                throw new InvalidOperationException(message, e);
            }

            // A missing task is an error here, while GetSchedule returns null for a missing
            // schedule.
            if (task == null)
            {
                throw new InvalidOperationException("Task does not exist: " + name + ".");
            }

            return task;
        }

        /// <summary>
        /// Retreives a list of all tasks associated with a schedule.
        /// </summary>
        /// <param name="scheduleId">ID of the schedule to retrieve the associated tasks of.</param>
        /// <returns>List of Task objects with the data received from the database.</returns>
        internal static IList<Task> GetTasks(int scheduleId)
        {
            List<Task> tasks = new List<Task>();
            try
            {
                // Opens and closes its own connection from DefaultConnectionString, apart from any
                // instance connection or transaction. This is why the method can be static.
                using (SqlConnection connection = new SqlConnection(NomAccessor.DefaultConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandType = CommandType.Text;
                        command.CommandText =
                            "SELECT Name, Description, Command from Task as t " +
                            "INNER JOIN ScheduleTaskMap as m on m.TaskID = t.ID " +
                            "where m.ScheduleID = @ScheduleId";
                        command.Parameters.Add(new SqlParameter("ScheduleId", scheduleId));

                        using (SqlDataReader results = command.ExecuteReader())
                        {
                            while (results.Read())
                            {
                                tasks.Add(GetTaskFromTableRow(null, results));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string message =
                    "Failed to read tasks parameters from database. " +
                    "Associated ScheduleID: " + scheduleId.ToString(CultureInfo.CurrentCulture) + ".";
                throw new InvalidOperationException(message, e);
            }

            return tasks;
        }

        /// <summary>
        /// Converts a table row with task data into a task object.
        /// </summary>
        /// <param name="name">Name of the task to create. If null, get the name from the results row.</param>
        /// <param name="results">The SqlDataReader object representing the query results from the database.</param>
        /// <returns>Task object with the data received from the database.</returns>
        private static Task GetTaskFromTableRow(string name, SqlDataReader results)
        {
            Task task;
            try
            {
                // GetTask passes the name it searched for, because its query does not select Name.
                // GetTasks passes null, and the name comes from the row.
                if (name == null)
                {
                    name = results.GetString(results.GetOrdinal(c_Name));
                }
                task = new Task(name);
                task.Command = results.GetString(results.GetOrdinal(c_Command));
                // A NULL Command or Description throws and is reported as an invalid task row.
                task.Description = results.GetString(results.GetOrdinal(c_Description));

            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Table row does not represent a valid task.", e);
            }

            return task;
        }
        #endregion

        #region "Utility"
        /// <summary>
        /// Given the name of the task, this method will retrieve the Id
        /// assosciated with that task, if it exists in the Task table.
        /// </summary>
        /// <param name="name">Name of the task of which the Id is needed.</param>
        /// <returns>ID of the task.</returns>
        private int GetTaskId(string name)
        {
            return GetId(name, ScheduleOrTask.Task);
        }

        /// <summary>
        /// Given the name of the schedule, this method will retrieve the Id
        /// assosciated with that schedule, if it exists in the Schedule table.
        /// </summary>
        /// <param name="name">Name of the schedule of which the Id is needed.</param>
        /// <returns>ID of the schedule as returned from the database.</returns>
        private int GetScheduleId(string name)
        {
            return GetId(name, ScheduleOrTask.Schedule);
        }

        /// <summary>
        /// Gets the ID associated with the specified entity name.
        /// </summary>
        /// <param name="name">Name of the row in which the specific ID is needed.</param>
        /// <param name="scheduleOrTask">Whether the entry is for a schedule or a task.</param>
        /// <returns>ID corresponding to the particular row.</returns>
        private int GetId(string name, ScheduleOrTask scheduleOrTask)
        {
            int id = 0;

            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText =
                        ScheduleOrTask.Task == scheduleOrTask ?
                            "SELECT ID FROM dbo.Task WHERE Name = @Name":
                            "SELECT ID FROM dbo.Schedule WHERE Name = @Name";
                    command.Parameters.Add(new SqlParameter(NomAccessor.c_Name, name));

                    // With no matching row, ExecuteScalar returns null, which converts to 0, and
                    // callers read 0 as "not found". When several rows share the name, only the
                    // first row's ID is used.
                    id = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                string message = ScheduleOrTask.Task == scheduleOrTask ?
                    "Failed to read task ID from database. " + "Task name: " + name + "." :
                    "Failed to read schedule ID from database. " + "Task name: " + name + ".";

                throw new InvalidOperationException(message, e);
            }

            return id;
        }

        /// <summary>
        /// Checks a schedule exists in the database.
        /// </summary>
        /// <param name="name">Name of the schedule name to check</param>
        /// <returns>True if the schedule exists; false otherwise</returns>
        public bool ScheduleExists(string name)
        {
            int id = GetId(name, ScheduleOrTask.Schedule);

            // Relies on GetId returning 0 for a name with no row.
            return !(id == 0);
        }

        /// <summary>
        /// Executes a command on the connection. It is assumed that this is not a SELECT statement. No parameters allowed here!
        /// </summary>
        /// <param name="commandText">Text of the command to execute.</param>
        internal void ExecuteTextCommand(string commandText)
        {
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = this.Connection;
                    command.CommandType = CommandType.Text;
                    // Runs the text as given, with no parameters and no transaction. The full text
                    // is repeated in the exception message.
                    command.CommandText = commandText;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Failed to execute command " + commandText, e);
            }
        }
        #endregion

        #region /*Helper classes */
        /// <summary>
        /// Useful for separating exceptions thrown in DB operations that pertain to a schedule and a task.
        /// The value can be useful if theuser desires this information back in an explicit fashion.
        /// </summary>
        public enum ScheduleOrTask
        {
            /// <summary>
            /// Only selects the table used by DeleteEntry, GetId and their error messages.
            /// </summary>
            Schedule,
            Task
        }
        #endregion
    }
}
