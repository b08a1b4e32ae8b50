using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;

namespace ConfigurationManager.Business.Utilities
{
    /// <summary>
    /// Runs queries and scripts on the product's SQL Server through System.Data.SqlClient. Each
    /// call opens its own connection and switches it to the named database (the connection's own when none is
    /// named). The queries are those of the installer's ConfigureSQL.
    /// </summary>
    public class SqlHelper
    {
        private const int CommandTimeout = 30;
        private const string SchemaVersionQuery = "SELECT Value FROM Registry WHERE Name = 'Revision'";

        private readonly string _connectionString;

        public SqlHelper(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DataTable ExecuteQuery(string query, string databaseName)
        {
            using (SqlConnection connection = Open(databaseName))
            using (SqlCommand command = new SqlCommand(query, connection) { CommandTimeout = CommandTimeout })
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// The first column of the first row as text; null when the query returns no row.
        /// </summary>
        public string ExecuteScalar(string query, string databaseName)
        {
            using (SqlConnection connection = Open(databaseName))
            using (SqlCommand command = new SqlCommand(query, connection) { CommandTimeout = CommandTimeout })
            {
                object result = command.ExecuteScalar();
                return result == null ? null : Convert.ToString(result, CultureInfo.InvariantCulture);
            }
        }

        public int ExecuteNonQuery(string query, string databaseName)
        {
            using (SqlConnection connection = Open(databaseName))
            using (SqlCommand command = new SqlCommand(query, connection) { CommandTimeout = CommandTimeout })
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a stored procedure without parameters in the connection's own database.
        /// </summary>
        public DataTable ExecuteStoredProc(string procedureName)
        {
            using (SqlConnection connection = Open(null))
            using (SqlCommand command = new SqlCommand(procedureName, connection) { CommandType = CommandType.StoredProcedure, CommandTimeout = CommandTimeout })
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Runs the script file; false (and a log entry) when it is missing or fails.
        /// </summary>
        public bool ExecuteSQLScript(string scriptFolder, string scriptFile, string databaseName)
        {
            string scriptPath = Path.Combine(scriptFolder, scriptFile);
            try
            {
                if (!File.Exists(scriptPath))
                {
                    Logger.Instance.Write(string.Format("SQL script {0} does not exist.", scriptPath), LogType.Warning);
                    return false;
                }

                RunScript(File.ReadAllText(scriptPath), databaseName);
                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.Write(string.Format("SQL script {0} failed on {1}: {2}", scriptPath, databaseName, e.Message), LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Runs the script file after replacing each token (Item1) by its value (Item2). Failures
        /// are thrown to the caller.
        /// </summary>
        public bool ExecuteSQLScript(string scriptPath, List<Tuple<string, string>> tokens, string databaseName)
        {
            string script = File.ReadAllText(scriptPath);
            foreach (Tuple<string, string> token in tokens)
            {
                script = script.Replace(token.Item1, token.Item2);
            }

            RunScript(script, databaseName);
            return true;
        }

        /// <summary>
        /// Size of the database's files in MB.
        /// </summary>
        public long GetDatabaseSize(string databaseName)
        {
            string size = ExecuteScalar("select (sum(size)) * 8 / 1024 from sysfiles", databaseName);
            return string.IsNullOrEmpty(size) ? 0 : Convert.ToInt64(size, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Space a backup of the database needs, in MB: the reserved size sp_spaceused reports.
        /// </summary>
        public long GetBackupSizeEstimate(string databaseName)
        {
            using (SqlConnection connection = Open(databaseName))
            using (SqlCommand command = new SqlCommand("EXEC sp_spaceused", connection) { CommandTimeout = CommandTimeout })
            using (SqlDataReader reader = command.ExecuteReader())
            {
                // The second result set's first column is the reserved size, such as "20480 KB".
                reader.NextResult();
                reader.Read();
                return Convert.ToInt64(reader.GetString(0).Replace("KB", string.Empty).Trim(), CultureInfo.InvariantCulture) / 1000;
            }
        }

        /// <summary>
        /// The 'Revision' value of the database's Registry table.
        /// </summary>
        public double GetDatabaseSchemaVersion(string databaseName)
        {
            double schemaVersion;
            if (!double.TryParse(ExecuteScalar(SchemaVersionQuery, databaseName), NumberStyles.Float, CultureInfo.InvariantCulture, out schemaVersion))
            {
                throw new InvalidCastException(string.Format("Could not retrieve database schema version for {0} database", databaseName));
            }

            return schemaVersion;
        }

        public string GetSqlVersion()
        {
            return ExecuteScalar("SELECT SERVERPROPERTY('ProductVersion')", "master");
        }

        public string GetSqlEdition()
        {
            return ExecuteScalar("SELECT SERVERPROPERTY('Edition')", "master");
        }

        public string GetSqlProdLevel()
        {
            return ExecuteScalar("SELECT SERVERPROPERTY('ProductLevel')", "master");
        }

        private SqlConnection Open(string databaseName)
        {
            SqlConnection connection = new SqlConnection(_connectionString);
            try
            {
                connection.Open();
                if (!string.IsNullOrEmpty(databaseName))
                {
                    connection.ChangeDatabase(databaseName);
                }
            }
            catch
            {
                connection.Dispose();
                throw;
            }

            return connection;
        }

        /// <summary>
        /// Runs the script's batches (separated by GO lines) in order on one connection.
        /// </summary>
        private void RunScript(string script, string databaseName)
        {
            using (SqlConnection connection = Open(databaseName))
            {
                foreach (string batch in Regex.Split(script, @"^[ \t]*GO[ \t]*(?:--.*)?\r?$", RegexOptions.Multiline))
                {
                    string command = batch.Trim('\r', '\n');
                    if (command != "GO" && command.Trim().Length > 0)
                    {
                        using (SqlCommand sqlCommand = new SqlCommand(command, connection) { CommandTimeout = CommandTimeout })
                        {
                            sqlCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
        }
    }
}
