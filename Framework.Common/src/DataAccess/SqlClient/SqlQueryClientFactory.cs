/*
 * SQL Server implementation of the query client factory. It opens no connections itself but builds
 * SqlConnection objects, SqlCommand objects with a timeout and command type, data adapters and
 * SqlParameter objects. Connection strings and timeouts come from an IStorageConfiguration keyed
 * by storage identifier, resolved from ObjectFactory on first use unless a caller assigned one.
 * Connections and transactions passed in must be the SqlClient types, and the caller owns every
 * object created here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using Framework.Common.Factory;

namespace Framework.Common.DataAccess.SqlClient
{
    /// <summary>
    /// Classifies a factory facility to be used when a SQL Server data source is needed.
    /// </summary>
    public class SqlQueryClientFactory : QueryClientFactory
    {
        /// <summary>
        /// Lock object for the double-checked resolution in InitializeConnectionProvider.
        /// </summary>
        private readonly object _providerSync = new object();

        /// <summary>
        /// Gets or sets connection provider for SQL Server connections.
        /// </summary>
        /// <value>The connection provider.</value>
        public IStorageConfiguration StorageConfiguration { get; set; }

        public override IDataParameter CreateParameter(QueryParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            // Only the name, direction, DbType, source column and value are copied from the
            // QueryParameter.
            var sqlParameter = new SqlParameter
                               {
                                   ParameterName = parameter.Name,
                                   Direction = parameter.Direction,
                                   DbType = parameter.DbType,
                                   SourceColumn = parameter.SourceColumn,
                                   Value = parameter.Value
                               };

            AdjustSqlParameter(sqlParameter);

            return sqlParameter;
        }

        private static void AdjustSqlParameter(SqlParameter sqlParameter)
        {
            // A DataTable value is sent as a table-valued parameter, and SQL Server requires such
            // a parameter to name its table type.
            var dataTable = sqlParameter.Value as DataTable;

            if (dataTable != null)
            {
                string typeName;

                if (!dataTable.TryGetParameterTypeName(out typeName))
                {
                    throw new StorageConfigurationException("Data Table query parameter has no type name defined.");
                }

                sqlParameter.TypeName = typeName;
                // Set after DbType, so Structured overrides the DbType copied from the
                // QueryParameter.
                sqlParameter.SqlDbType = SqlDbType.Structured;
            }
        }

        public override IDbConnection CreateConnection(string storageIdentifier)
        {
            if (string.IsNullOrEmpty(storageIdentifier))
            {
                throw new ArgumentException(FrameworkCommonResources.ArgumentMustHaveValue, "storageIdentifier");
            }

            // The connection is returned unopened; a null or empty identifier is rejected before
            // the configuration is consulted.
            return new SqlConnection(GetConnectionString(storageIdentifier));
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This is a factory method - it is the caller's responsibility to call Dispose.")]
        public override IDbDataAdapter CreateAdapter(Query selectQuery, IDbConnection connection, IDbTransaction transaction)
        {
            // The cast holds for the command built by this class's CreateCommand; an override that
            // returned another command type would fail here.
            return new SqlDataAdapter((SqlCommand)CreateCommand(selectQuery, connection, transaction));
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This is a factory method - it is the caller's responsibility to call Dispose.")]
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "The command text comes from other libraries and should already be validated or use a stored procedure.")]
        public override IDbCommand CreateCommand(Query query, IDbConnection connection, IDbTransaction transaction)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            SqlConnection sqlConnection = GetSqlConnection(connection);
            // A null transaction is allowed and gives a command outside any transaction, but a
            // non-null one must be a SqlTransaction.
            SqlTransaction sqlTransaction = GetSqlTransaction(transaction);

            IDbCommand command = new SqlCommand(query.CommandText, sqlConnection, sqlTransaction);
            // The timeout comes from the query's own storage identifier, not from the connection
            // passed in.
            command.CommandTimeout = GetCommandTimeout(query.StorageIdentifier);
            // IsTextQuery chooses whether CommandText holds inline SQL or a stored procedure name.
            command.CommandType = query.IsTextQuery ? CommandType.Text : CommandType.StoredProcedure;

            foreach (QueryParameter parameter in query.Parameters)
            {
                // Each parameter goes through CreateParameter, so DataTable values become
                // structured parameters, and a table without a type name stops command creation
                // with an exception.
                command.Parameters.Add(CreateParameter(parameter));
            }

            return command;
        }

        private static SqlConnection GetSqlConnection(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            var sqlConnection = connection as SqlConnection;

            if (sqlConnection == null)
            {
                throw GetBadTypeException(typeof(SqlConnection), "connection");
            }

            return sqlConnection;
        }

        private static SqlTransaction GetSqlTransaction(IDbTransaction transaction)
        {
            SqlTransaction sqlTransaction = null;

            if (transaction != null)
            {
                sqlTransaction = transaction as SqlTransaction;

                if (sqlTransaction == null)
                {
                    throw GetBadTypeException(typeof(SqlTransaction), "transaction");
                }
            }

            return sqlTransaction;
        }

        private static ArgumentException GetBadTypeException(Type desiredType, string argumentName)
        {
            // Returned rather than thrown; the callers throw it themselves.
            return new ArgumentException(string.Format("This argument must of type {0}.", desiredType.FullName), argumentName);
        }

        protected virtual string GetConnectionString(string storageIdentifier)
        {
            InitializeConnectionProvider();
            return StorageConfiguration.GetConnectionString(storageIdentifier);
        }

        protected void InitializeConnectionProvider()
        {
            // Double-checked: the unlocked test skips the lock once a configuration exists, and
            // the second test inside the lock keeps two threads from both resolving one. A
            // configuration assigned through the property, as SqlQueryExecutor does, is never
            // replaced.
            if (StorageConfiguration == null)
            {
                lock (_providerSync)
                {
                    if (StorageConfiguration == null)
                    {
                        StorageConfiguration = ObjectFactory.Resolve<IStorageConfiguration>();
                    }
                }
            }
        }

        protected virtual int GetCommandTimeout(string storageIdentifier)
        {
            InitializeConnectionProvider();

            return StorageConfiguration.GetCommandTimeout(storageIdentifier);
        }
    }
}
