/*
 * Wraps one SQL Server connection and an optional transaction for a caller, and separately lists
 * which databases on the ION_Data server carry an archive schema marker. A caller first calls
 * BeginTransaction or OpenConnection, which store a new SqlConnection (and transaction) in fields.
 * GetDataTable then runs queries on that connection and enlists them in the current transaction
 * when one exists. CommitTransaction or RollbackTransaction ends the transaction and closes the
 * connection, and Dispose releases the transaction, the last adapter and the connection.
 * GetArchivedHistoricalDatabases is static and uses its own connection, apart from the instance
 * state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using ConfigurationManager.Product.Business.Jobs.Exceptions;
using ConfigurationManager.Business.Utilities;
using Microsoft.SqlServer.Management.Smo;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    public class DatabaseHelper : IDisposable
    {
        /// <summary>
        /// Used only to create connections; each BeginTransaction or OpenConnection call builds a
        /// new SqlConnection from it.
        /// </summary>
        string connectionString;
        /// <summary>
        /// Holds the adapter from the latest GetDataTable call so Dispose can release it; each call
        /// replaces it.
        /// </summary>
        SqlDataAdapter adapter;
        SqlTransaction transaction;
        SqlConnection connectionObj;

        public DatabaseHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void BeginTransaction()
        {
            try
            {
                connectionObj = new SqlConnection(connectionString);
                connectionObj.Open();
                // The transaction is bound to this connection, and GetDataTable attaches it to
                // each select command, which SqlClient requires for commands run on a connection
                // with a pending local transaction.
                transaction = connectionObj.BeginTransaction();
            }
            catch (OleDbException ex)
            {
                throw new ConfigurationManagerJobsException(ex.Message);
            }
        }

        public void OpenConnection()
        {
            try
            {
                connectionObj = new SqlConnection(connectionString);
                connectionObj.Open();
            }
            catch (OleDbException ex)
            {
                throw new ConfigurationManagerJobsException(ex.Message);
            }
        }

        public void RollbackTransaction()
        {
            // Needs BeginTransaction to have run first; the connection is closed after the
            // rollback, so a new BeginTransaction or OpenConnection is needed before further
            // queries.
            transaction.Rollback();
            connectionObj.Close();
        }

        public void CommitTransaction()
        {
            // The connection is closed after the commit, while the transaction field keeps
            // referring to the completed transaction until Dispose.
            transaction.Commit();
            connectionObj.Close();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern: members are released only on the disposing path, and with no
        /// finalizer declared here the false path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.transaction != null)
                    this.transaction.Dispose();

                if (this.adapter != null)
                    this.adapter.Dispose();

                if (this.connectionObj != null)
                    this.connectionObj.Dispose();
            }
        }

        #region Properties
        public SqlTransaction Transaction
        {
            get { return transaction; }
        }

        public SqlConnection Connection
        {
            get { return connectionObj; }
        }

        #endregion

        public virtual DataTable GetDataTable(string commandText)
        {
            adapter = new SqlDataAdapter (commandText, connectionObj);
            DataSet dataset = new DataSet();
            dataset.Locale = System.Globalization.CultureInfo.InvariantCulture;

            // Null when only OpenConnection was used, so the query runs outside any transaction;
            // otherwise it joins the open transaction.
            adapter.SelectCommand.Transaction = this.transaction;

            adapter.Fill(dataset);

            // Only the first result set is returned; any further tables filled into the DataSet
            // are discarded.
            return dataset.Tables[0];
        }

        /// <summary>
        /// Makes two passes over one connection object. It first reads every database name from
        /// master.dbo.sysdatabases, closing the connection in finally. It then reopens the
        /// connection for each name and checks that database's Registry table for Name='Schema'
        /// with Value='ION_Data_Archive'. Matching names are returned in the order the server
        /// listed them.
        /// </summary>
        static public string[] GetArchivedHistoricalDatabases()
        {
            SqlConnection connection = new SqlConnection(EnterpriseUtilities.GetConnectionString("ION_Data"));
            List<string> dbNameList = new List<string>();
            List<string> archiveDbNameList;

            try
            {
                connection.Open();
                string databaseList = "SELECT name FROM master.dbo.sysdatabases";

                SqlCommand selectCommand = new SqlCommand(databaseList, connection, null);
                selectCommand.CommandType = CommandType.Text;
                SqlDataReader selectReader = selectCommand.ExecuteReader();
                if (selectReader.HasRows)
                {
                    int name = selectReader.GetOrdinal("name");

                    while (selectReader.Read())
                    {
                        dbNameList.Add(selectReader.GetString(name));
                    }
                    selectReader.Close();
                }
            }
            finally
            {
                connection.Close();
            }

            // Capacity is set to the full name count, an upper bound, since at most every database
            // can match.
            archiveDbNameList = new List<string>(dbNameList.Count);
            foreach (string dbName in dbNameList)
            {
                try
                {
                    // Doubling ']' keeps the name valid inside the [ ] delimiters; for example, a
                    // database named a]b becomes [a]]b].
                    string schemaQuery = string.Format("SELECT 1 FROM [{0}].dbo.Registry WHERE Name='Schema' AND Value='ION_Data_Archive'", dbName.Replace("]", "]]"));
                    connection.Open();

                    SqlCommand schemaCommand = new SqlCommand(schemaQuery, connection, null);
                    schemaCommand.CommandType = CommandType.Text;
                    // SingleRow is enough because only whether a matching row exists matters.
                    SqlDataReader schemaReader = schemaCommand.ExecuteReader(CommandBehavior.SingleRow);
                    if (schemaReader.HasRows)
                    {
                        archiveDbNameList.Add(dbName);
                    }
                    schemaReader.Close();
                }
                catch
                {
                    // databases that cannot be queried or have no Registry table are skipped
                    continue;
                }
                finally
                {
                    // Runs for matches, non-matches and skipped databases alike, so the next
                    // iteration can open the same connection object again.
                    connection.Close();
                }
            }
            return archiveDbNameList.ToArray();
        }
    }
}
