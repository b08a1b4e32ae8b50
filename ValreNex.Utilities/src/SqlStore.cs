namespace ValreNex.Utilities
{
	using System.Data;
	using System.Data.SqlClient;
	using System.Diagnostics;

	/// <summary>
	/// Use me to automatically open and close a system resource where exceptions could
	/// cause a memory leak while using the 'using' construct.
	/// </summary>
	[System.CLSCompliant(true)]
	public class SqlStore : System.IDisposable
	{
		#region Fields
		/// <summary>
		/// Whether the connection is closed when this object is disposed.
		/// </summary>
		bool m_CloseOnDispose;

		/// <summary>
		/// The current SQL transaction.
		/// </summary>
		SqlTransaction m_CurrentTransaction;
		#endregion

		#region Properties
		/// <summary>
		/// The SqlConnection we are wrapping.
		/// </summary>
		public SqlConnection Connection;

		/// <summary>
		/// The current SQL transaction.
		/// </summary>
		public SqlTransaction Transaction
		{
			get { return m_CurrentTransaction; }

			set { m_CurrentTransaction = value; }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Use this to use an existing SQL Server connection
		/// </summary>
		/// <param name="connection">An existing SqlConnection.</param>

		public SqlStore(SqlConnection connection)
		{
			// A connection passed in stays owned by the caller and is not closed on Dispose.
			m_CloseOnDispose = false;
			m_CurrentTransaction = null;
			this.Connection = connection;
		}

		/// <summary>
		/// Use this to participate in an existing SQL Server transaction
		/// </summary>
		/// <param name="transaction">A currently open SqlTransaction.</param>

		public SqlStore(SqlTransaction transaction)
		{
			m_CloseOnDispose = false;
			m_CurrentTransaction = transaction;
			// Commands use the transaction's own connection. A null transaction throws
			// NullReferenceException.
			this.Connection = transaction.Connection;
		}

		/// <summary>
		/// Use this to open a new connection with the given connection string.
		/// </summary>
		/// <param name="connectionString">A connectionString to connect to database.</param>
		public SqlStore(string connectionString)
			: this(new SqlConnection(connectionString))
		{
			// This runs after this(connection) has set ownership to false. Only this overload
			// owns, opens and later closes its connection. If Open throws, the caller gets no
			// object to dispose.
			m_CloseOnDispose = true;
			m_CurrentTransaction = null;
			Connection.Open();
		}

		/// <summary>
		/// Use this so that application can issue a warning when a resource has not been properly
		/// disposed.
		/// </summary>
		~SqlStore()
		{
			// The finalizer only writes a trace warning; it does not close the connection.
			if (m_CloseOnDispose && Connection.State == ConnectionState.Open)
				Trace.WriteLine("SqlStore Connection closed by Garbage Collector. Please use 'using'");
		}
		#endregion

		#region Members
		/// <summary>
		/// Converts a DB nullable string field to a nullable string.
		/// </summary>
		/// <param name="val">Value of DB string to convert to .Net string</param>
		/// <returns></returns>
		public static string GetNullableString(object val)
		{
			string s = null;
			// A value that is neither string nor DBNull throws InvalidCastException.
			if (null != val && !(val is System.DBNull))
				s = (string)val;
			return s;
		}
		#endregion

		#region IDisposable interface
		/// <summary>
		/// Must implement this to get the clean-up work done.
		/// </summary>
		public void Dispose()
		{
			if (m_CloseOnDispose)
				Connection.Close();

			// Suppresses the finalizer so a properly disposed store never logs the
			// garbage-collector warning.
			System.GC.SuppressFinalize(this);
		}
		#endregion
	};
}
