using System.Data;
using System.Data.SqlClient;

namespace ValreNex.Configuration
{
    /// <summary>
    /// Base class implements an <see cref="IConfigurationProvider"/> that accesses
    /// its name/value pairs stored in a database.
    /// </summary>
    public abstract class DatabaseConfigurationProvider : ConfigurationDiagnostic, IConfigurationProvider
    {
        private readonly int m_Timeout;

        /// <summary>
        /// Template method for obtaining a value from a backing store.
        /// </summary>
        public abstract bool GetValue(string sectionName, string key, ref string value);

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConfigurationProvider"/> class.
        /// </summary>
        protected DatabaseConfigurationProvider()
        {
            // Each construction builds a Configurator, which reads the provider file again. The
            // timeout is then fixed for this instance.
            Configurator configuration = new Configurator();
            m_Timeout = configuration.ConfigurationTimeout;
        }

        /// <summary>
        /// Gets the connection string to the database containing configuration values.
        /// </summary>
        protected string ConnectionString
        {
            get
            {
                // The connection string is resolved on every access through a new Configurator, so
                // every command re-reads the provider file. A null or empty result throws here
                // rather than later inside SqlConnection.
                Configurator configuration = new Configurator();
                string connectionString = configuration.GetConnectionString(ConfigurationDatabaseName);
                if (string.IsNullOrEmpty(connectionString))
                {
                    throw new ConfigurationProviderException("Could not obtain a connection string.");
                }

                return connectionString;
            }
        }

        /// <summary>
        /// Gets the name of the database used to store configuration values.
        /// </summary>
        protected virtual string ConfigurationDatabaseName
        {
            // Logical name passed to the connection provider. Override it to read configuration
            // from another database.
            get { return "SystemConfiguration"; }
        }

        /// <summary>
        /// Gets the value of the timeout parameter from the configuration source.
        /// </summary>
        public int Timeout
        {
            get { return m_Timeout; }
        }

        /// <summary>
        /// Returns a table of values from a stored procedure.
        /// </summary>
        /// <param name="procedureName">The name of the stored procedure that should be called.</param>
        /// <param name="inputParameters">List of input parameters that should be passed to the stored procedure.</param>
        protected DataTable GetValueDataTable(string procedureName, params SqlParameter[] inputParameters)
        {
            SqlCommand selectProcedure = GetValueCommand(procedureName, inputParameters);
            SqlDataAdapter adapter = new SqlDataAdapter(selectProcedure);
            DataTable results = new DataTable();
            // Fill opens a closed connection itself and closes it again afterwards, so no explicit
            // Open is needed.
            adapter.Fill(results);
            return results;
        }

        /// <summary>
        /// Return a single, scalar value from a stored procedure.
        /// </summary>
        /// <param name="procedureName">The name of the stored procedure that should be called.</param>
        /// <param name="inputParameters">List of input parameters that should be passed to the stored procedure.</param>
        protected string GetScalarValue(string procedureName, params SqlParameter[] inputParameters)
        {
            SqlCommand selectProcedure = GetValueCommand(procedureName, inputParameters);
            try
            {
                // ExecuteScalar needs an open connection. The finally block closes it even when
                // the query throws. The first column of the first row is returned as text.
                selectProcedure.Connection.Open();
                object result = selectProcedure.ExecuteScalar();
                return result == null ? null : result.ToString();
            }
            finally
            {
                selectProcedure.Connection.Close();
            }
        }


        /// <summary>
        /// Returns the <see cref="SqlCommand"/> object used to create either a table or scalar value.
        /// </summary>
        /// <param name="procedureName">The name of the stored procedure that should be called.</param>
        /// <param name="inputParameters">List of input parameters that should be passed to the stored procedure.</param>
        protected SqlCommand GetValueCommand(string procedureName, params SqlParameter[] inputParameters)
        {
            SqlConnection connection = new SqlConnection(ConnectionString);
            SqlCommand selectProcedure = new SqlCommand(procedureName, connection);
            selectProcedure.CommandType = CommandType.StoredProcedure;
            // Seconds, taken from Configurator.ConfigurationTimeout, which is 30 when the provider
            // file gives none.
            selectProcedure.CommandTimeout = Timeout;
            // A null or empty params array adds no parameters. A SqlParameter can belong to only
            // one collection, so the same instances cannot be passed to a second call.
            if (inputParameters != null && inputParameters.Length > 0)
            {
                selectProcedure.Parameters.AddRange(inputParameters);
            }

            return selectProcedure;
        }
    }
}
