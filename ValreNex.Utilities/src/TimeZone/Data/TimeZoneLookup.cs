using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ValreNex.Utilities.TimeZone.Data
{
	/// <summary>
	/// TimeZoneLookup class provides methods to look up the time zone ID and timezone
	/// name for a node or a source of data in the database, and to lookup the time zone name
	/// or abbreviation based on an integer time zone ID.
	/// </summary>
    public class TimeZoneLookup
    {
        /// <summary>
        /// Loaded once by CacheTimeZoneInfo with TimeZoneID as primary key. It is null until first
        /// use and again after FlushTimeZoneCache. Readers use it without taking s_SyncLock.
        /// </summary>
        private static DataTable s_CachedTimeZoneTable;
        /// <summary>
        /// Maps display names to IDs. Names that were not found are stored too, with
        /// c_TimeZoneNotFound. Guarded by s_SyncLock, and never cleared by this class, not even by
        /// FlushTimeZoneCache.
        /// </summary>
        private static SortedList<string, short> s_DisplayNameLookupCache = new SortedList<string, short>();
        /// <summary>
        /// Sentinel equal to Int16.MinValue, so a row whose real ID were -32768 would be reported
        /// as not found.
        /// </summary>
        private const short c_TimeZoneNotFound = (short)-32768;
        private static object s_SyncLock = new object();

        #region Construction

		/// <summary>
		/// Private constructor to prevent instances being created.  This is a class with static
		/// accessors.
		/// </summary>
        private TimeZoneLookup()
        {
        }

        #endregion

		/// <summary>
		/// Gets the universal time zone ID. 
		/// </summary>
        public static short UtcTimeZoneID
        {
            get
            {
                // The UTC Timezone is always ID 1 by convention.  This is set up 
                // in the database, and should never change.
                return 1;
            }
        }

	    /// <summary>
	    /// Gets the NodeTimeZone display name for the corresponding Node or null if no timezone has been determined.
	    /// </summary>
	    /// <param name="connStr"></param>
	    /// <param name="nodeID"></param>
	    /// <returns></returns>
        public static string GetNodeTimeZoneName(string connStr, int nodeID)
        {
            // SqlExceptions are only written to the console, so a null result means either no time
            // zone is assigned or the query failed. Other exceptions propagate after the
            // connection is closed.
            var cn = new SqlConnection(connStr);
            string tz = null;

            try
            {
                var cmd = new SqlCommand("spRPT_TimeZone_RetrieveByNodeID", cn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(new SqlParameter("@aNodeID", nodeID));
                cmd.Parameters.Add("@aDisplayName", SqlDbType.NVarChar, 400).Direction = ParameterDirection.Output;

                cn.Open();
                cmd.ExecuteNonQuery();
                tz = (cmd.Parameters["@aDisplayName"].Value == DBNull.Value) ? null : (string)cmd.Parameters["@aDisplayName"].Value;
            }
            catch (SqlException ex)
            {
                Console.WriteLine("SQL Exception: {0}", ex.Message);
            }
            finally
            {
                cn.Close();
            }

            return tz;
        }

		/// <summary>
		/// Gets the SourceTimeZone display name for the corresponding Source or null if no timezone has been determined.
		/// </summary>
        /// <param name="connStr"></param>
		/// <param name="sourceID"></param>
		/// <returns></returns>
		public static string GetSourceTimeZoneName(string connStr, int sourceID)
		{
            // Same error handling as GetNodeTimeZoneName: SQL errors are logged and yield null.
            var cn = new SqlConnection(connStr);
            string tz = null;

			try
			{
                var cmd = new SqlCommand("spSRC_Timezone_RetrieveBySourceID", cn);
				cmd.CommandType = CommandType.StoredProcedure;

				cmd.Parameters.Add(new SqlParameter("@aSourceID", sourceID));
				cmd.Parameters.Add("@aDisplayName", SqlDbType.NVarChar, 400).Direction = ParameterDirection.Output;

				cn.Open();
				cmd.ExecuteNonQuery();
				tz = (cmd.Parameters["@aDisplayName"].Value == DBNull.Value) ? null : (string)cmd.Parameters["@aDisplayName"].Value;
            }
            catch (SqlException ex)
            {
                Console.WriteLine("SQL Exception: {0}", ex.Message);
            }
            finally
            {
				cn.Close();
			}

			return tz;
		}

		/// <summary>
		/// Gets the NodeTimeZone for the corresponding node or null if no timezone has been determined.
		/// </summary>
		/// <param name="nodeID"></param>
		/// <returns></returns>
		public static System.TimeZone GetNodeTimeZone(string connStr, int nodeID)
		{
			var timeZoneName = GetNodeTimeZoneName(connStr, nodeID);
			// Null and empty names both mean no time zone, and IONTimeZone.GetTimeZone is then not
			// called.
			if (timeZoneName == null || timeZoneName == string.Empty)
				return null;

			return IONTimeZone.GetTimeZone(timeZoneName);
		}

		/// <summary>
		/// Gets the SourceTimeZone for the corresponding source or null if no timezone has been determined.
		/// </summary>
		/// <param name="sourceID"></param>
		/// <returns></returns>
		public static System.TimeZone GetSourceTimeZone(string connStr, int sourceID)
		{
			var timeZoneName = GetSourceTimeZoneName(connStr, sourceID);
			if (timeZoneName == null || timeZoneName == string.Empty)
				return null;
	
			return IONTimeZone.GetTimeZone(timeZoneName);
		}

        /// <summary>
        /// Gets the timezone list from the timeZone cache.  If the cache does not yet exist, the time zone information
        /// is retrieved from the EEM Database and registry.
        /// </summary>
        /// <returns>A <see cref="DataView"/> containing timezone information in the default table.</returns>
        public static DataView GetTimeZoneList(string connStr)
        {
            // CacheTimeZoneInfo repeats this null check under the lock, but its registry sync runs
            // before that lock, so concurrent first callers may each run the sync.
            if (s_CachedTimeZoneTable == null)
                CacheTimeZoneInfo(connStr);

            // DefaultView is the same DataView object on every call, so a sort or filter one
            // caller sets on it is seen by all callers.
            return s_CachedTimeZoneTable.DefaultView;
        }

		/// <summary>
		/// Gets all time zones held in the time zone cache.
		/// </summary>
		/// <returns></returns>
		public static TimeZoneInfo[] GetAllTimeZones(string connStr)
		{
			var tzinfos = GetTimeZoneList(connStr);
			var retval = new TimeZoneInfo[tzinfos.Table.Rows.Count];
			for (int i = 0; i < tzinfos.Table.Rows.Count; i++)
			{
				retval[i] = new TimeZoneInfo(
					Convert.ToInt32(tzinfos.Table.Rows[i]["TimezoneID"]),
					tzinfos.Table.Rows[i]["DisplayName"].ToString(),
					Convert.ToBoolean(tzinfos.Table.Rows[i]["Active"]));
			}

			return retval;
		}

        /// <summary>
        /// Removes the cached time zone table. <b>WARNING: Do not call this function unless all time zone lookups have completed.</b>
        /// </summary>
		public static void FlushTimeZoneCache()
		{
			// Only the table is dropped; the next access reloads it and runs the registry sync
			// again. The display-name cache keeps its entries.
			s_CachedTimeZoneTable = null;
		}

        /// <summary>
        /// Gets a list of all of the active time zones.
        /// </summary>
        /// <returns></returns>
        public static TimeZoneInfo[] GetActiveTimeZones(string connStr)
        {
            TimeZoneInfo[] tzinfo = null;
            var cn = new SqlConnection(connStr);

            // On a SqlException the result is null, not an empty array. An empty array means the
            // query ran and returned no rows.
            try
            {
                var cmd = new SqlCommand("spTM_GetActiveTimeZones", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                var da = new SqlDataAdapter(cmd);
                
                var table = new DataTable();
                da.Fill(table);

                tzinfo = new TimeZoneInfo[table.Rows.Count];
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // Every entry is marked active without reading an Active column.
                    tzinfo[i] = new TimeZoneInfo(
                        Convert.ToInt32(table.Rows[i]["TimezoneID"]),
                        table.Rows[i]["DisplayName"].ToString(),
                        true);
                }
            }
            catch (SqlException ex)
            {
                Console.WriteLine("SQL Exception: {0}", ex.Message);
            }
            finally
            {
                cn.Close();
            }

            return tzinfo;
        }

        /// <summary>
        /// Gets the time zone ID for a given timezone full name.
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="allTimeZones"></param>
        /// <returns></returns>
		public static int GetTimeZoneIDByName(string displayName, TimeZoneInfo[] allTimeZones)
		{
			// Linear scan with case-sensitive ordinal comparison, and the first match wins. A
			// missing name throws a plain Exception instead of returning a sentinel.
			for(int i = 0; i < allTimeZones.Length; i++)
			{
				if (allTimeZones[i].DisplayName == displayName)
					return allTimeZones[i].TimezoneID;
			}

			throw new Exception("Cannot locate Timezone ID for: " + displayName);
		}

        /// <summary>
        /// Gets the time zone abbreviation for a time zone ID.
        /// </summary>
        /// <param name="timeZoneID"></param>
        /// <returns></returns>
		public static string GetTimezoneAbbreviation(string connStr, int timeZoneID)
		{
            // Fetch the cached info or cache the time zone info if this is the first access.
            if (s_CachedTimeZoneTable== null)
                CacheTimeZoneInfo(connStr);

			// Throws ApplicationException for an unknown ID, and ArgumentOutOfRangeException for
			// one outside the Int16 range.
			var row = GetTimeZoneInfoByID(timeZoneID, true);
            return DatabaseTools.DefaultValueIfNull(row["Abbreviation"], String.Empty).ToString();
		}

        /// <summary>
        /// Gets the time zone name for a time zone ID.
        /// </summary>
        /// <param name="timeZoneID"></param>
        /// <returns></returns>
		public static string GetTimeZoneName(string connStr, int timeZoneID)
		{
            // Fetch the cached info or cache the time zone info if this is the first access.
 			if (s_CachedTimeZoneTable== null)
                CacheTimeZoneInfo(connStr);

			var row = GetTimeZoneInfoByID(timeZoneID, true);
			return DatabaseTools.DefaultValueIfNull(row["DisplayName"], String.Empty).ToString();
		}

        /// <summary>
        /// Gets the time zone ID corresponding to the display name for the time zone.
        /// </summary>
        /// <param name="connStr">Database connection string.</param>
        /// <param name="displayName"></param>
        /// <param name="timeZoneID"></param>
        /// <returns></returns>
		public static bool GetTimeZoneID(string connStr, string displayName, out short timeZoneID)
		{
            var connection = new SqlConnection(connStr);

            try
            {
                connection.Open();
                var transaction = connection.BeginTransaction();

                // The registry sync and the lookup share this transaction. If either throws,
                // Commit is skipped and the pending sync is rolled back when the connection
                // closes.
                bool foundTimeZoneID = GetTimeZoneID(connection, transaction, displayName, out timeZoneID);
                transaction.Commit();

                return foundTimeZoneID;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Gets the time zone ID corresponding to the display name for the time zone. This version uses a 
        /// provided connection and transaction to gather the information.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <param name="transaction">Transaction to use.</param>
        /// <param name="displayName">Display name to look up.</param>
        /// <param name="timeZoneID">Time zone ID for the corresponding display name.</param>
        /// <returns>True if a time zone ID was found and is valid. False if no match was found.</returns>
        public static bool GetTimeZoneID(SqlConnection connection, SqlTransaction transaction, string displayName, out short timeZoneID)
        {
            // The transaction must belong to this connection, or the commands built from it fail
            // when executed.
            if (connection.State != ConnectionState.Open)
            {
                throw new ApplicationException("The connection must be open.");
            }

            // Assigned first so the out parameter has a value on every path.
            timeZoneID = c_TimeZoneNotFound;
            
            // Check the cache for the display name lookup.
            bool haveCachedInfo = false;
            // A cached entry, found or not found, skips both the registry sync and the query. A
            // name missing once therefore stays missing for the life of the process.
            lock (s_SyncLock)
            {
                if(s_DisplayNameLookupCache.ContainsKey(displayName))
                {
                    haveCachedInfo= true;
                    timeZoneID = s_DisplayNameLookupCache[displayName];
                }
            }

            // No cached read - access the database.
            if(!haveCachedInfo)
            {

                // Before we actually go ahead and try to look the time zone ID up, we need to update
                // the time zone table with any new time zones that have been added to the OS registry.
                UpdateEemTimeZoneTableFromRegistry(connection, transaction);

                // Now we can look up the timezones using the display name that was passed in.
                try
                {
                    // Runs in the same transaction as the sync, so rows the sync just inserted are
                    // visible here.
                    var cmd = new SqlCommand("spSRC_TimeZone_RetrieveByDisplayName", connection, transaction);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@aDisplayName", displayName);

                    var da = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    da.Fill(dt);

                    if (dt.Rows.Count == 0)
                    {
                    	// No timezone was found to match.
                        timeZoneID = c_TimeZoneNotFound;
                    }
                    else
                    {
                        // Unboxing to Int16 requires the column to come back as smallint; any
                        // other numeric type, or DBNull, throws InvalidCastException.
                        timeZoneID = (Int16)dt.Rows[0]["TimeZoneID"];
                    }
                    
                    // Add this info to the cache.
                    lock (s_SyncLock)
                    {
                        // This should not be necessary because the cached info check was done on the way in, but
                        // just to be safe we'll check for duplicates before adding a new entry to the lookup cache.
                        if (!s_DisplayNameLookupCache.ContainsKey(displayName))
                            s_DisplayNameLookupCache.Add(displayName, timeZoneID);
                    }
                }
                catch (SqlException ex)
                {
                    Console.WriteLine("SQL Exception: {0}", ex.Message);
                    // Unlike the name lookups, this rethrows, and nothing is added to the cache
                    // when the query fails.
                    throw;
                }
            }

            return timeZoneID != c_TimeZoneNotFound;
        }

        /// <summary>
        /// Gets TimeZoneInfo[] for a given abbreviation and offset.
        /// </summary>
        /// <param name="connStr">Database connection string.</param>
        /// <param name="abbrev"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
	    public static TimeZoneInfo[] GetTimeZonesFromAbbreviationAndOffset(string connStr, string abbrev, string offset)
        {
            TimeZoneInfo[] tzinfo;
            var cn = new SqlConnection(connStr);

            try
            {
                // The transaction wraps only this one read; if the query throws, Commit is
                // skipped.
                cn.Open();
                var transaction = cn.BeginTransaction();

                if (cn.State != ConnectionState.Open)
                {
                    throw new ApplicationException("TimezoneLookup: The connection must be open to retrieve the timezone name.");
                }

                try
                {
                    var cmd = new SqlCommand("spSRC_TimeZone_LookupFromAbbreviationAndOffset", cn, transaction);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@aAbbreviation", abbrev);
                    // The offset is passed as text exactly as given; nothing here parses or checks
                    // its format.
                    cmd.Parameters.AddWithValue("@aOffset", offset);

                    var da = new SqlDataAdapter(cmd);
                    var table = new DataTable();
                    da.Fill(table);

                    // No match gives an empty array, not null.
                    tzinfo = new TimeZoneInfo[table.Rows.Count];

                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        tzinfo[i] = new TimeZoneInfo(
                            Convert.ToInt32(table.Rows[i]["TimezoneID"]),
                            table.Rows[i]["DisplayName"].ToString(),
                            Convert.ToBoolean(table.Rows[i]["Active"]));
                    }
                }
                catch (SqlException ex)
                {
                    Console.WriteLine("SQL Exception when retrieving timezone name from abbreviation: {0}", ex.Message);
                    throw;
                }

                transaction.Commit();

                return tzinfo;
            }
            finally
            {
                cn.Close();
            }
        }
	
        #region Private

        /// <summary>
        /// Loads timezone data from the database into a cache.
        /// </summary>
        /// <param name="connStr">Database connection string.</param>
        private static void CacheTimeZoneInfo(string connStr)
        {
            // Runs on every call, outside the lock and in its own committed transaction, before
            // the table is loaded.
            UpdateEemTimeZoneTableFromRegistry(connStr);

            lock (s_SyncLock)
            {
                // Lock exists in case two threads try to access this at the same time on
                // first access.
                if (s_CachedTimeZoneTable == null)
                {
                    var cn = new SqlConnection(connStr);

                    try
                    {
                        var cmd = new SqlCommand("spSRC_TimeZone_RetrieveAll", cn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        var da = new SqlDataAdapter(cmd);

                        var dt = new DataTable();
                        da.Fill(dt);

                        // An empty result counts as a failure and leaves the cache null, so the
                        // next access tries the whole load again.
                        if (dt.Rows.Count > 0)
                        {
                            // The key lets GetTimeZoneInfoByID use Rows.Find.
                            dt.PrimaryKey = new DataColumn[] { dt.Columns["TimeZoneID"] };
                            s_CachedTimeZoneTable = dt;
                        }
                        else
                        {
                            throw new ApplicationException("Failed to load TimeZone information");
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Catches everything, including the ApplicationException above, so the
                        // empty-table case surfaces wrapped in another ApplicationException with
                        // the same message.
                        throw new ApplicationException("Failed to load TimeZone information", ex);
                    }
                    finally
                    {
                        cn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Finds a record in the time zone table by its ID.
        /// </summary>
        /// <param name="timeZoneID"></param>
        /// <param name="throwIfNotFound"></param>
        /// <returns></returns>
        private static DataRow GetTimeZoneInfoByID(int timeZoneID, bool throwIfNotFound)
        {
            // Range check before narrowing. For example, 40000 is rejected here instead of making
            // Convert.ToInt16 throw OverflowException.
            if (timeZoneID > Int16.MaxValue || timeZoneID < Int16.MinValue)
            {
                throw new ArgumentOutOfRangeException("timeZoneID", "TimeZoneID must be an Int16 value");
            }

            short localTimeZoneID = Convert.ToInt16(timeZoneID);

            // Requires the table to be loaded; callers load it first, otherwise this throws
            // NullReferenceException.
            var retval = s_CachedTimeZoneTable.Rows.Find(localTimeZoneID);

            // With throwIfNotFound false, a missing ID returns null.
            if (throwIfNotFound && retval == null)
            {
                throw new ApplicationException("Cannot locate information for TimeZone ID #" + timeZoneID);
            }

            return retval;
        }

        /// <summary>
        /// Updates the EEM TimeZone table from the registry.  This version manages the transaction and connection
        /// creation internally.
        /// </summary>
        /// <param name="connStr">Database connection string.</param>
        private static void UpdateEemTimeZoneTableFromRegistry(string connStr)
        {
            // Wraps the whole sync in one transaction, committed only if no exception escapes.
            var connection = new SqlConnection(connStr);

            try
            {
                connection.Open();
                var transaction = connection.BeginTransaction();

                UpdateEemTimeZoneTableFromRegistry(connection, transaction);
                transaction.Commit();
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Updates the EEM TimeZone table from the registry.   This version allows the caller to manage
        /// the database connection and transactions.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        private static void UpdateEemTimeZoneTableFromRegistry(SqlConnection connection,
                                                               SqlTransaction transaction)
        {
            if (connection.State != ConnectionState.Open)
            {
                throw new ApplicationException("The connection must be open.");
            }

            // Update the time zones in the EEM table.  If the timezone does
            // not exist in the table, it will be added.  If it does exist, it
            // will be modified to match the information in the registry.
            var regtz = IONTimeZone.GetTimeZonesFromRegistry();
            // One procedure call per registry time zone, all in the caller's transaction, so a
            // partial sync can still be committed.
            foreach (var timezone in regtz)
            {
                UpdateTimeZoneInfo(connection, transaction, timezone);
            }
        }

        /// <summary>
        /// Updates the time zone data in the database for a given Time Zone.  If the 
        /// time zone name does not exist, a new time zone will be added.
        /// </summary>
		/// <param name="timeZone">The Time Zone to update/create.</param>
        private static void UpdateTimeZoneInfo(SqlConnection connection, 
                                               SqlTransaction transaction,
                                               IONTimeZone timeZone)
        {
            if (connection.State != ConnectionState.Open)
            {
                throw new ApplicationException("The connection must be open.");
            }

            try
            {
                var cmd = new SqlCommand("spSRC_TimeZone_Update", connection, transaction);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@aRegistryKey", timeZone.RegistryKey);
                cmd.Parameters.AddWithValue("@aDisplayName", timeZone.Name);
                cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                // A failure for one zone is swallowed and does not stop the loop over the others.
                Console.WriteLine("SQL Exception: {0}", ex.Message);
            }
        }

        #endregion
    }
}
