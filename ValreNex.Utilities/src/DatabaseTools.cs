namespace ValreNex.Utilities
{
	using System;
	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// Tools used specifically for SQL Server and general data access needs.
	/// </summary>
	public class DatabaseTools
	{
		/// <summary>
		/// Use this string when comparing date and time fields in SQL Server.  The
		/// fields in the database contain a sub-second fraction, which would usually
		/// screw up comparisons.
		/// </summary>
		public static readonly string DatetimeComparisonFormat = "yyyy/MM/dd HH:mm:ss.fffffff";

		/// <summary>
		/// Use this string when comparing date and time fields in SQL Server,
		/// where the resolution is to be limited to the second.
		/// </summary>
		public static readonly string DatetimeComparisonFormatToTheSecond = "yyyy/MM/dd HH:mm:ss";

		/// <summary>
		/// Use this string when converting a date to a sortable formatted string.
		/// </summary>
		public static readonly string SortableDatetimeComparisonFormatToTheSecond = "yyyy-MM-ddTHH:mm:ss";

		/// <summary>
		/// Utilities not intended to be called directly from client code.
		/// </summary>
		private DatabaseTools()
		{
		}

		/// <summary>
		/// Formats the SQL exception.
		/// </summary>
		/// <param name="e">The e.</param>
		/// <returns></returns>
		public static string FormatSQLException(SqlException e)
		{
			// Builds one block per SqlError, numbered from 0. A SqlException with no errors gives
			// an empty string. Each block is "Index #0", then Message, LineNumber, Source and
			// Procedure lines.
			string logEntry = "";

			for (int i = 0; i < e.Errors.Count; i++)
			{
				logEntry += "Index #" + i + "\n" +
					"Message: " + e.Errors[i].Message + "\n" +
					"LineNumber: " + e.Errors[i].LineNumber + "\n" +
					"Source: " + e.Errors[i].Source + "\n" +
					"Procedure: " + e.Errors[i].Procedure + "\n";
			}

			return logEntry;
		}

		/// <summary>
		/// Converts a nil .Net string reference to a DBNull, so that the .Net type
		/// can be consumed by a stored procedure.
		/// </summary>
		/// <param name="s">The string object that maybe null.</param>
		/// <param name="treatEmptyAsNull">Empty is treated as a null and returns a DBNull if true, which is the default.</param>
		/// <returns>A true reference (not null) or a DBNull value.</returns>
		public static object DBNullIfNull(string s, bool treatEmptyAsNull)
		{
			// && binds tighter than ||. Null always maps to DBNull; an empty string does so only
			// when treatEmptyAsNull is true.
			if (s == null || treatEmptyAsNull && s == string.Empty)
				return DBNull.Value;

			return s;
		}

		/// <summary>
		/// Converts a nil .Net string reference to a DBNull, so that the .Net type
		/// can be consumed by a stored procedure.
		/// </summary>
		/// <param name="s">The string object that maybe null.</param>
		/// <returns>A true reference (not null) or a DBNull value.</returns>
		public static object DBNullIfNull(string s)
		{
			// By default an empty string is sent as DBNull.
			return DBNullIfNull(s, true);
		}

		/// <summary>
		/// Converts a nil .NET DateTime reference or an uninitialized (or new) DateTime value
		/// to a DBNull, so that the .Net type can be consumed by a stored procedure.
		/// </summary>
		/// <param name="d">The DateTime object that may be null or uninitialized.</param>
		/// <returns>A true reference (not null) or a DBNull value.</returns>
		public static object DBNullIfNull(DateTime? d)
		{
			// Uninitialized DateTime is DateTime.MinValue
			if (d == null || d == DateTime.MinValue)
				return DBNull.Value;

#pragma warning disable 612,618
			return d.Value;
#pragma warning restore 612,618
		}

		/// <summary>
		/// Converts a nil value type reference to a DBNull, so that the .Net type
		/// can be consumed by a stored procedure.
		/// </summary>
		/// <typeparam name="T">Type of value object.</typeparam>
		/// <param name="val">The value object that may be null.</param>
		/// <returns>The value, or DBNull.</returns>
		public static object DBNullIfNull<T>(Nullable<T> val) where T : struct
		{
			// Returning the nullable boxes its underlying value, so the caller gets a boxed T,
			// never a boxed Nullable<T>.
			if (val.HasValue)
				return val;

			return DBNull.Value;
		}

		/// <summary>
		/// Gets the value of <paramref name="o"/> or, if <paramref name="o"/> is null, then returns
		/// the <paramref name="defaultValue"/>.
		/// </summary>
		/// <param name="o">The basis object.</param>
		/// <param name="defaultValue">The object to use if <paramref name="o"/> is null.</param>
		/// <returns>The value of <paramref name="o"/> or <paramref name="defaultValue"/>.</returns>
		public static object DefaultValueIfNull(object o, object defaultValue)
		{
			// DBNull counts as null, so a database null also yields the default.
			if (o == null || o == DBNull.Value)
				return defaultValue;

			return o;
		}

		/// <summary>
		/// Converts from a DBNull to null.
		/// </summary>
		/// <param name="o">The object to maybe convert from DBNull.</param>
		/// <returns>Null if o is DBNull, otherwise o.</returns>
		public static object NullIfDBNull(object o)
		{
			if (o == DBNull.Value)
				return null;

			return o;
		}

		/// <summary>
		/// Escapes a string value to be passed to a SQL Server database.
		/// </summary>
		/// <param name="input">The string that must be escaped.</param>
		/// <returns>The escaped string ready for SQL Server.</returns>
		public static string EscapeString(string input)
		{
			// Single quote (AKA apostrophe) needs to be delimited with '' for T-SQL statements.
			string xString = input.Replace("'", "''");
			// Each apostrophe is doubled: it's becomes it''s. The result must still be placed
			// inside quotes. A null input throws NullReferenceException.
			return xString;
		}

		/// <summary>
		/// Unhooks the first table from a data set, so the table can be used standalone.
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		public static DataTable PluckDataTableFromDataSet(DataSet ds)
		{
			DataTable dt = null;
			// Returns null for a null DataSet or one with no tables. Tables after the first stay
			// in the set.
			if (ds != null && ds.Tables.Count >= 1)
			{
				dt = ds.Tables[0];
				// A DataTable can belong to only one DataSet, so it is detached here. This changes
				// the DataSet that was passed in.
				ds.Tables.Remove(dt);
			}

			return dt;
		}

		/// <summary>
		/// Adds a DataTable to a new DataSet
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		public static DataSet AddToNewDataSet(DataTable dt)
		{
			// DataTableCollection.Add throws ArgumentException for a table owned by another
			// DataSet, so detach first. A null table throws NullReferenceException here.
			if (dt.DataSet != null)
			{
				dt.DataSet.Tables.Remove(dt);
			}

			DataSet ds = new DataSet();
			ds.Tables.Add(dt);
			return ds;
		}

		/// <summary>
		/// Compares a new value against that stored in a column within a data set row, and updates
		/// the column if the values are not the same.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <param name="newValue"></param>
		/// <param name="setToNull">If true causes the row.Item to be set to null, otherwise causes it
		/// to be set to its stored value (if the actual stored value and the row value are equal then nothing
		/// will happen).</param>
		/// <returns>True if a change was made, false otherwise.</returns>
		public static bool UpdateColumnIfValueChanged(DataRow row, string columnName, string newValue, bool setToNull)
		{
			bool changeMade = false;

			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			// An unknown column name throws rather than being ignored.
			if (row.Table.Columns.IndexOf(columnName) == -1)
			{
				throw new ArgumentException(@"""" + columnName + @""" does not exist in the row", "columnName");
			}

			// When setToNull is true the new value is ignored, and an already null column reports
			// no change.
			if (setToNull && !row.IsNull(columnName))
			{
				row[columnName] = DBNull.Value;
				changeMade = true;
			}
			if (!setToNull)
			{
				// String != compares contents, so an equal string in a different instance counts
				// as unchanged.
				if (row.IsNull(columnName) || (string)row[columnName] != newValue)
				{
					row[columnName] = newValue;
					changeMade = true;
				}
			}

			return changeMade;
		}

		/// <summary>
		/// Compares a new value against that stored in a column within a data set row, and updates
		/// the column if the values are not the same.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <param name="newValue"></param>
		/// <param name="setToNull">If true causes the row.Item to be set to null, otherwise causes it
		/// to be set to its stored value (if the actual stored value and the row value are equal then nothing
		/// will happen).</param>
		/// <returns>True if a change was made, false otherwise.</returns>
		public static bool UpdateColumnIfValueChanged(DataRow row, string columnName, int newValue, bool setToNull)
		{
			bool changeMade = false;

			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			if (row.Table.Columns.IndexOf(columnName) == -1)
			{
				throw new ArgumentException(@"""" + columnName + @""" does not exist in the row", "columnName");
			}

			if (setToNull && !row.IsNull(columnName))
			{
				row[columnName] = DBNull.Value;
				changeMade = true;
			}
			if (!setToNull)
			{
				// Unboxing requires the column to hold Int32 exactly. Any other stored type throws
				// InvalidCastException.
				if (row.IsNull(columnName) || (int)row[columnName] != newValue)
				{
					row[columnName] = newValue;
					changeMade = true;
				}
			}

			return changeMade;
		}

		/// <summary>
		/// Compares a new value against that stored in a column within a data set row, and updates
		/// the column if the values are not the same.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <param name="newValue"></param>
		/// <param name="setToNull">If true causes the row.Item to be set to null, otherwise causes it
		/// to be set to its stored value (if the actual stored value and the row value are equal then nothing
		/// will happen).</param>
		/// <returns>True if a change was made, false otherwise.</returns>
		public static bool UpdateColumnIfValueChanged(DataRow row, string columnName, short newValue, bool setToNull)
		{
			bool changeMade = false;

			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			if (row.Table.Columns.IndexOf(columnName) == -1)
			{
				throw new ArgumentException(@"""" + columnName + @""" does not exist in the row", "columnName");
			}

			if (setToNull && !row.IsNull(columnName))
			{
				row[columnName] = DBNull.Value;
				changeMade = true;
			}
			if (!setToNull)
			{
				// Unboxing requires the column to hold Int16 exactly. Any other stored type throws
				// InvalidCastException.
				if (row.IsNull(columnName) || (short)row[columnName] != newValue)
				{
					row[columnName] = newValue;
					changeMade = true;
				}
			}

			return changeMade;
		}

		/// <summary>
		/// Compares a new value against that stored in a column within a data set row, and updates
		/// the column if the values are not the same.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <param name="newValue"></param>
		/// <param name="setToNull">If true causes the row.Item to be set to null, otherwise causes it
		/// to be set to its stored value (if the actual stored value and the row value are equal then nothing
		/// will happen).</param>
		/// <returns>True if a change was made, false otherwise.</returns>
		public static bool UpdateColumnIfValueChanged(DataRow row, string columnName, bool newValue, bool setToNull)
		{
			bool changeMade = false;

			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			if (row.Table.Columns.IndexOf(columnName) == -1)
			{
				throw new ArgumentException(@"""" + columnName + @""" does not exist in the row", "columnName");
			}

			if (setToNull && !row.IsNull(columnName))
			{
				row[columnName] = DBNull.Value;
				changeMade = true;
			}
			if (!setToNull)
			{
				if (row.IsNull(columnName) || (bool)row[columnName] != newValue)
				{
					row[columnName] = newValue;
					changeMade = true;
				}
			}

			return changeMade;
		}

		/// <summary>
		/// Compares a new value against that stored in a column within a data set row, and updates
		/// the column if the values are not the same.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <param name="newValue"></param>
		/// <param name="setToNull">If true causes the row.Item to be set to null, otherwise causes it
		/// to be set to its stored value (if the actual stored value and the row value are equal then nothing
		/// will happen).</param>
		/// <returns>True if a change was made, false otherwise.</returns>
		public static bool UpdateColumnIfValueChanged(DataRow row, string columnName, DateTime newValue, bool setToNull)
		{
			bool changeMade = false;

			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			if (row.Table.Columns.IndexOf(columnName) == -1)
			{
				throw new ArgumentException(@"""" + columnName + @""" does not exist in the row", "columnName");
			}

			if (setToNull && !row.IsNull(columnName))
			{
				row[columnName] = DBNull.Value;
				changeMade = true;
			}
			if (!setToNull)
			{
				// DateTime != compares ticks only, ignoring Kind. A Utc value and a Local value
				// with equal ticks count as unchanged.
				if (row.IsNull(columnName) || (DateTime)row[columnName] != newValue)
				{
					row[columnName] = newValue;
					changeMade = true;
				}
			}

			return changeMade;
		}

		/// <summary>
		/// Generic column update method
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <param name="newValue"></param>
		public static bool UpdateColumnIfValueChanged(DataRow row, string columnName, object newValue)
		{
			bool changed = false;

			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			if (row.Table.Columns.IndexOf(columnName) == -1)
			{
				throw new ArgumentException(@"""" + columnName + @""" does not exist in the row", "columnName");
			}

			// Null is stored as DBNull. A null new value therefore equals a DBNull column and
			// reports no change.
			object newValueToCompare = newValue ?? DBNull.Value;

			// Equals on boxed values is type-sensitive. A column holding Int64 5 and a new Int32 5
			// differ, so the value is written and true is returned.
			if (!row[columnName].Equals(newValueToCompare))
			{
				row[columnName] = newValueToCompare;
				changed = true;
			}

			return changed;
		}

		/// <summary>
		/// Determines whether a DataTable is defined (not null and has rows and
		/// columns collections).
		/// </summary>
		/// <param name="dataTable"></param>
		/// <returns>
		/// True if the DataTable is defined and false otherwise.
		/// </returns>
		public static bool IsDataTableDefined(DataTable dataTable)
		{
			return (dataTable != null && dataTable.Rows != null && dataTable.Columns != null);
		}

		/// <summary>
		/// Determines whether the DataTable contains any data (data rows and columns).
		/// </summary>
		/// <param name="dataTable"></param>
		/// <returns></returns>
		public static bool DoesDataTableContainData(DataTable dataTable)
		{
			// Always check to see if the table is defined before checking the rows!
			return (DatabaseTools.IsDataTableDefined(dataTable) && dataTable.Rows.Count > 0);
		}
	}
}
