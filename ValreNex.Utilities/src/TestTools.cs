using System;
using System.Collections;
using System.Data;

namespace ValreNex.Utilities
{
	/// <summary>
	/// The TestTools class provides static methods for testing ie populating tables.
	/// This class was initially written to support the Trending Client Tests.
	/// If additional methods ( getting random values over specific time periods, etc.
	/// provide the functionality that client tests need, they will be added here).
	/// </summary>
	public class TestTools
	{
		#region private constants indicating column index positions in TV tables
		/// <summary>
		/// These indexes must match the column order added in NewTVDataTable.
		/// </summary>
		private  const	int c_TimestampColumn = 0;
		private  const	int c_ValueColumn = 1;
		#endregion

		/// <summary>
		/// This method is intended to be used for testing only. It writes
		/// the value of each item in the row to the console.
		/// </summary>
		/// <param name="row">the data row to write to the console
		/// </param>

		public static void WriteToConsole(DataRow row)
		{
			foreach (object oItem in row.ItemArray)
			{
				// A DBNull item prints as an empty field.
				Console.Write("\t" + oItem);
			}
			Console.WriteLine();
		}
		/// <summary>
		/// This method is intended to be used for testing only. It writes
		/// the column names and the rows of the table to the console.
		/// </summary>
		/// <param name="data">the data table to write to the console
		/// </param>
		public static void WriteToConsole(DataTable data)
		{
			Console.WriteLine(data + ":");

			// First, write the columns to the console:
			foreach ( DataColumn column in data.Columns)
			{
				Console.Write("\t" + column.ColumnName );
			}
			Console.WriteLine();

			// now write the rows to the console
			foreach (DataRow row in data.Rows)
			{
				TestTools.WriteToConsole(row);
			}
		}
		/// <summary>
		/// This method is intended to be used for testing only. Writes the sorted list to the console.
		/// </summary>
		/// <param name="list">the sorted list to write to the console
		/// </param>
		public static void WriteToConsole(SortedList list)
		{
			Console.WriteLine(list + ":");

			foreach (object key in list.Keys)
			{
				// SortedList.Keys enumerates in sorted key order.
				Console.WriteLine("\t" + key + "\t" + list[key]);
			}
		}
		/// <summary>
		/// This method is intended to be used to create a table
		/// that is filled with timestamps at intervals specified by "timeInterval" for the specified number
		/// of rows (0 to numberOfRows -1). The starting time stamp is the passed time (startTime) - it is
		/// calculated at the specified interval for each row.
		/// The value stored in the Value Column is calculated by adding interval amounts to the
		/// specified starting value.
		/// No point flags or point var qualities are added to the fields.
		/// </summary>
		/// <param name="tableName">the name of the table type</param>
		/// <param name="numberOfRows">the width of the table/the number of rows to create.</param>
		/// <param name="startTime">the starting time (first timestamp) of the table. All other timestamp fields are determined
		/// by adding the interval multiplied by the row count to this value.</param>
		/// <param name="timeInterval">the TimeSpan between each timestamp (the amount of time between each row).</param>
		/// <param name="startValue">the value of the first row's value field.</param>
		/// <param name="valueInterval">the value that should be added to the previous value field</param>
		/// <returns>a pointer to the filled TV data table</returns>
		public static DataTable CreateFilledTVTable(string tableName, int numberOfRows, DateTime startTime, TimeSpan timeInterval, double startValue, double valueInterval)
		{
			DataTable tvTable = NewTVDataTable(tableName);
			// A numberOfRows of zero or less produces an empty table with its columns.
			for (int i=0; i<numberOfRows; i++)
			{
				DataRow row = tvTable.NewRow();
				// The offset is computed from startTime for each row rather than accumulated. With
				// a 15-minute interval, row 3 is startTime + 45 minutes.
				row[c_TimestampColumn] = startTime + new TimeSpan(timeInterval.Ticks * i);
				// Row i holds startValue + i * valueInterval. With a start of 10 and an interval
				// of 2.5, row 4 holds 20.
				row[c_ValueColumn] = (startValue + valueInterval *i);
				tvTable.Rows.Add(row);
			}
			return tvTable;
		}

		#region Creating TV data tables: NewTVDataTable
		/// <summary>
		/// This private method generates a "skeleton" TV data table (that holds timestamp, value pairs)
		/// with the columns and data types that are appropriate for that table.
		/// It is intended to be called by internal methods that create filled tables from scratch.
		/// </summary>
		/// <param name="tableName">the name of the table type being created</param>
		/// <returns>a pointer to the created DataTable</returns>
		private static DataTable NewTVDataTable(string tableName)
		{
			DataTable table = new DataTable();
			// Timestamp is column 0 and Value is column 1, as c_TimestampColumn and c_ValueColumn
			// expect.
			table.Columns.Add("Timestamp", typeof (System.DateTime));
			table.Columns.Add("Value", System.Type.GetType("System.Double"));
			
			return table;
		}

		#endregion

		#region time constants to support easier testing:
		
		/// <summary>
		/// hold a constant of a time interval of 15 minutes; intended to be used by testing functions.
		/// </summary>
		public static readonly TimeSpan tFifteenMinutes = new TimeSpan(0,15,0);
		/// <summary>
		/// hold a constant of a time interval of 30 minutes; intended to be used by testing functions.
		/// </summary>
		public static readonly TimeSpan tThirtyMinutes = new TimeSpan(0,30,0);
		/// <summary>
		/// hold a constant of a time interval of 45 minutes; intended to be used by testing functions.
		/// </summary>
		public static readonly TimeSpan tFourtyFiveMinutes = new TimeSpan(0,45,0);
		/// <summary>
		/// hold a constant of a time interval of 1 hour; intended to be used by testing functions.
		/// </summary>
		public static readonly TimeSpan tOneHour = new TimeSpan(1,0,0);
		/// <summary>
		/// hold a constant of a time interval of 1 day (i.e. 24 hours); intended to be used by testing functions.
		/// </summary>
		public static readonly TimeSpan tOneDay = new TimeSpan(1,0,0,0,0);
		#endregion
	}
}
