#region namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Installer.InstallerUtil;
using Microsoft.Win32;

#endregion

namespace Installer.InstallTools
{
    /// <summary>
    /// AutoDispatch exposes the public methods to late-bound COM callers by name, so renaming or
    /// changing a public signature breaks those callers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ConfigureSQL
    {
        #region variables

        /// <summary>
        /// These fields are static, so every ConfigureSQL instance shares one connection string and
        /// one timeout. Setting either through any instance changes them for all.
        /// </summary>
        private static string m_ConnectionString = string.Empty;
        /// <summary>
        /// This is the command timeout in seconds, applied to each SqlCommand. For SqlCommand, 0
        /// means no limit.
        /// </summary>
        private static int m_Timeout = 30;

        private const string GET_SCHEMA_VERSION_QUERY = "SELECT Maintenance.GetSchemaVersion()";
        private const string LEGACY_GET_SCHEMA_VERSION_QUERY = "SELECT Value FROM Registry WHERE Name = 'Revision'";

        /// <summary>
        /// This script holds no GO separator, so RunQuery sends it as a single batch. It renames a
        /// logical file only when it differs from the expected name, so a second run changes
        /// nothing.
        /// </summary>
        private const string LogicalFileNameFixQuery =
            "DECLARE @currentMDFLogicalName NVARCHAR(MAX)\r\n" +
            "            DECLARE @currentLDFLogicalName NVARCHAR(MAX)\r\n" +
            "            DECLARE @expectedMDFLogicalName NVARCHAR(MAX)\r\n" +
            "            DECLARE @expectedLDFLogicalName NVARCHAR(MAX)\r\n" +
            "            DECLARE @databaseName NVARCHAR(MAX)\r\n" +
            "            DECLARE @query NVARCHAR(MAX)\r\n" +
            "\r\n" +
            "            SET @expectedMDFLogicalName = N'{0}'\r\n" +
            "            SET @databaseName = N'{1}'\r\n" +
            "            SET @expectedLDFLogicalName = N'{2}'\r\n" +
            "\r\n" +
            "            SELECT @currentMDFLogicalName = FILE_NAME(1)\r\n" +
            "            SELECT @currentLDFLogicalName = FILE_NAME(2)\r\n" +
            "\r\n" +
            "            IF @currentMDFLogicalName <> @expectedMDFLogicalName\r\n" +
            "            BEGIN\r\n" +
            "\t            SET @query = N'ALTER DATABASE ' + QUOTENAME(@databaseName) + N' MODIFY FILE (NAME=' + FILE_NAME(1) + N', NEWNAME=' + QUOTENAME(@expectedMDFLogicalName) + N')'\r\n" +
            "\t            EXEC(@query)\r\n" +
            "            END\r\n" +
            "\r\n" +
            "            IF @currentLDFLogicalName <> @expectedLDFLogicalName\r\n" +
            "            BEGIN\r\n" +
            "\t            SET @query = N'ALTER DATABASE ' + QUOTENAME(@databaseName) + N' MODIFY FILE (NAME=' + FILE_NAME(2) + N', NEWNAME=' + QUOTENAME(@expectedLDFLogicalName) + N')'\r\n" +
            "\t            EXEC(@query)\r\n" +
            "            END";

        private List<DiskItem> diskItems;
        private List<DBObject> dbObjects; 

        #endregion

        #region Dll declarations

        [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx")]
        public static extern Int32 RegOpenKeyEx_DllImport(
        UIntPtr hKey,
        string subKey,
        uint options,
        int sam,
        out IntPtr phkResult);

        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx")]
        private static extern Int32 RegQueryValueEx_DllImport(
        IntPtr hKey,
        string lpValueName,
        int lpReserved,
        out uint lpType,
        [MarshalAs(UnmanagedType.LPArray)] byte[] lpData,
        ref uint lpcbData);

        #endregion
   
        #region properties

        private string m_LastErrorString = string.Empty;
        CommonClass m_commonClassInst = new CommonClass();

        #endregion
        #region private methods

        /// <summary>
        /// The ConnectionString property is set with SetConnectionString.
        /// </summary>
        private static string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value; }
        }

        /// <summary>
        /// LastErrorString property is set after an external task is called that throws
        /// an exception and helps us to create detailed log messages about what broker is failing on.
        /// </summary>
        private string LastErrorString
        {
            get { return m_LastErrorString; }
            set { m_LastErrorString = value; }

        }

        #endregion
        #region Public Methods

        /// <summary>
        ///  Changes Command SQL Timeout value.
        /// </summary>
        /// <param name="timeout">Timeout in seconds.</param>
        public void setSQLTimeout(int timeout)
        {
            m_Timeout = timeout;
        }

        /// <summary>
        /// Calls <see cref="ExecuteNonQuery"/>. Kept for backwards compatibility.
        /// </summary>
        /// <param name="commandString">Command to be executed</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        [Obsolete("Method created for compatibility with legacy installers. Method renamed to meet coding standards re: casing.")]
        public string executeNonQuery(string commandString, string dbName)
        {
            return ExecuteNonQuery(commandString, dbName);
        }

        /// <summary>
        /// Execute non query for given command
        /// </summary>
        /// <param name="commandString">Command to be executed</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string ExecuteNonQuery(string commandString, string dbName)
        {
            // The command takes its connection and timeout in the private overload.
            SqlCommand command = new SqlCommand();
            command.CommandText = commandString;
            return ExecuteNonQuery(command, dbName);
        }

        private string ExecuteNonQuery(SqlCommand command, string dbName)
        {
            LastErrorString = string.Empty;

            if (ConnectionString == string.Empty)
            {
                GlobalLog.LogError("ExecuteNonQuery was called with out a connection string being set.");
                LastErrorString = "Connection String has not been defined";
                return LastErrorString;
            }

            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    conn.Open();
                    conn.ChangeDatabase(ValidDbName(dbName));
                    command.Connection = conn;
                    command.CommandTimeout = m_Timeout;
                    command.ExecuteNonQuery();
                }
            }
            catch (SqlException e)
            {
                GlobalLog.LogError(e, "ExecuteNonQuery encountered a SQL problem with command {0}.", command.CommandText);
                return m_commonClassInst.GetLogString("LOG_EXEC_NONQ", command.CommandText, dbName, e.ToString());
            }
            catch (Exception generalException)
            {
                GlobalLog.LogError(generalException, "ExecuteNonQuery encountered a problem with command {0}.", command.CommandText);
                return m_commonClassInst.GetLogString("LOG_EXEC_NONQ", command.CommandText, dbName, generalException.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        ///  Executes given sql command and if result scalar is null or
        ///   convert to int fails then retuns 0.
        /// </summary>
        /// <param name="commandString">Command</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Returns int64 type of retun value of given query.</returns>
        public Int64 executeBigIntQuery(string commandString, string dbName)
        {
            LastErrorString = string.Empty;

            if (ConnectionString == string.Empty)
            {
                LastErrorString = "Connection String has not been defined";
                return -1;
            }

            SqlConnection connection = new SqlConnection(ConnectionString);
            long value = 0;
            try
            {
                connection.Open();
                connection.ChangeDatabase(ValidDbName(dbName));

                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandText = commandString;
                command.CommandTimeout = m_Timeout;
                object returnedValue = (object)command.ExecuteScalar();
                // A SQL NULL arrives as DBNull, whose ToString() is empty, so a NULL or a missing
                // row leaves the result at 0.
                if (returnedValue != null && string.IsNullOrEmpty(returnedValue.ToString()) == false)
                {
                    // A value that does not convert reaches the catch and returns -1, the same as
                    // a missing connection string.
                    value = System.Convert.ToInt64(returnedValue);
                }
            }
            catch (Exception e)
            {
                LastErrorString = e.ToString();
                SetupLog.Write(m_commonClassInst.GetLogString("LOG_EXEC_Q", commandString, dbName, LastErrorString));
                return -1;
            }
            finally
            {
                connection.Close();
            }

            return value;
        }

        /// <summary>
        ///  Executes given sql command and if result scalar is null or
        ///   convert to int fails then retuns 0.
        /// </summary>
        /// <param name="commandString">Command</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Returns int type of retun value of given query.</returns>
        public int executeIntQuery(string commandString, string dbName)
        {
            LastErrorString = string.Empty;

            if (ConnectionString == string.Empty)
            {
                LastErrorString = "Connection String has not been defined";
                return -1;
            }

            SqlConnection connection = new SqlConnection(ConnectionString);
            int value = 0;
            try
            {
                connection.Open();
                connection.ChangeDatabase(ValidDbName(dbName));

                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandText = commandString;
                command.CommandTimeout = m_Timeout;
                object returnedValue = (object)command.ExecuteScalar();
                // The rules match executeBigIntQuery: NULL or no row gives 0, and any failure
                // gives -1 with the exception in LastErrorString.
                if (returnedValue != null && string.IsNullOrEmpty(returnedValue.ToString()) == false)
                {
                    value = System.Convert.ToInt32(returnedValue);
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "executIntQuery encountered a problem.");

                LastErrorString = e.ToString();
                return -1;
            }
            finally
            {
                connection.Close();
            }

            return value;
        }

        /// <summary>
        /// Calls <see cref="ExecuteScalar"/>. Kept for backwards compatibility.
        /// </summary>
        /// <param name="commandString">Command to be executed</param>
        /// <param name="dbName">Database name</param>
        /// <returns>First column of result or error</returns>
        [Obsolete("Method created for compatibility with legacy installers. Method has been renamed.")]
        public string executeQuery(string commandString, string dbName)
        {
            SqlCommand command = new SqlCommand(commandString);
            return ExecuteScalar(command, dbName);
        }

        /// <summary>
        /// Returns has result of first row and first column of SQL command. 
        /// </summary>
        /// <param name="commandString">Command to be executed</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Result of convert first row and first column of SQL command</returns>
        public string ExecuteScalar(string commandString, string dbName)
        {
            SqlCommand command = new SqlCommand(commandString);
            return ExecuteScalar(command, dbName);
        }

        /// <summary>
        /// Returns has result of first row and first column of SQL command. 
        /// </summary>
        /// <param name="commandString">Command to be executed</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Result of convert first row and first column of SQL command</returns>
        public string ExecuteScalar(SqlCommand command, string dbName)
        {
            LastErrorString = string.Empty;

            if (ConnectionString == string.Empty)
            {
                LastErrorString = "Connection String has not been defined";
                return LastErrorString;
            }

            SqlConnection connection = new SqlConnection(ConnectionString);
            try
            {
                connection.Open();
                connection.ChangeDatabase(ValidDbName(dbName));

                command.Connection = connection;
                command.CommandTimeout = m_Timeout;

                // A SQL NULL comes back as DBNull, and a non-string column fails this cast. Both
                // reach the general catch and return the logged error text. A query with no rows
                // returns null.
                return (string)command.ExecuteScalar();
            }
            catch (SqlException Ex)
            {
                // 15434 is raised when dropping a login that is currently logged in.
                if (Ex.Number == 15434)
                {
                    SetupLog.Write(String.Format("Catching exception where a user that is currently logged is being dropped.\nSqlCommand is: [{0}]", command.ToString()));
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "ExecuteScalar encountered a problem calling command {0}.", command.CommandText);

                LastErrorString = e.ToString();
                return m_commonClassInst.GetLogString("LOG_EXEC_Q", command.CommandText, dbName, LastErrorString);
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Returns the given column of all rows of the sql command
        /// </summary>
        /// <param name="commandString">Command to be executed</param>
        /// <param name="dbName">Database name</param>
        /// <param name="colNum">Required colum</param>
        /// <returns>Values of the required column of all rows</returns>
        private string[] executeQueryReader(string commandString, string dbName, int colNum)
        {
            LastErrorString = string.Empty;

            if (ConnectionString == string.Empty)
            {
                LastErrorString = "Connection String has not been defined";
                return null;
            }

            SqlConnection connection = new SqlConnection(ConnectionString);
            ArrayList arrReturn = new ArrayList();

            try
            {
                connection.Open();
                connection.ChangeDatabase(ValidDbName(dbName));

                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandText = commandString;
                command.CommandTimeout = m_Timeout;

                // colNum is zero-based, and the column must hold strings, or GetString throws and
                // the method returns null.
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    arrReturn.Add(reader.GetString(colNum));
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "executeQueryReader encountered a problem calling command {0}.", commandString);

                LastErrorString = e.ToString();
                // Callers get null here, not an empty array, on failure or when no connection
                // string is set.
                return null;
            }
            finally
            {
                connection.Close();
            }

            // With no rows, the result is an empty array.
            return (string[])arrReturn.ToArray(typeof(string));
        }

        /// <summary>
        /// Runs mulitple queries one after another on the same connection.
        /// </summary>
        /// <param name="commandStrings">SQL commands to be executed</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        private string executeTrans(string[] commandStrings, string dbName)
        {
            LastErrorString = string.Empty;

            if (ConnectionString == string.Empty)
            {
                LastErrorString = "Connection String has not been defined";
                return LastErrorString;
            }

            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                conn.ChangeDatabase(ValidDbName(dbName));
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = conn;
                dbCommand.CommandTimeout = m_Timeout;
                // The commands run in array order on one connection with no transaction. The first
                // failure stops the remaining commands and leaves the earlier ones applied.
                foreach (string commandString in commandStrings)
                {
                    dbCommand.CommandText = commandString;
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                GlobalLog.LogError(error, "executeTrans encountered a problem.");
                
                return m_commonClassInst.GetLogString("LOG_EXEC_NONQUERY", "executeTrans", dbName, error.ToString());
            }
            finally
            {
                conn.Close();
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads registry string values. 
        /// </summary>
        /// <param name="parentKey">Parent key · HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER</param>
        /// <param name="subKey">Registry sub key</param>
        /// <param name="valueName">Value name</param>
        /// <param name="value">Out parameter - Value of given key/value</param>
        /// <returns>False if can't read any value</returns>
        private bool readRegistry(RegistryKey parentKey, string subKey, string valueName, out string[] value)
        {
            RegistryKey key;
            bool readResult = false;

            value = null;

            try
            {
                // The subkey is opened for writing, so an account without write access to it gets
                // false here, as does a value that is not a multi-string, because the string[]
                // cast throws.
                key = parentKey.OpenSubKey(subKey, true);
                if (key != null)
                {
                    value = (string[])key.GetValue(valueName);
                    if (value != null)
                    {
                        readResult = true;
                    }
                }
                return readResult;
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "readRegistry encountered a problem.");
                return false;
            }
        }

        /// <summary>
        /// Reads the current registry in x64 architecture.
        /// 
        /// This needs to return the list of all 32-bit registry entries when being invoked in the
        /// 64-bit MSI. This method was created in response to that limitation. See the following link
        /// for more information around this issue: http://msdn.microsoft.com/en-us/library/aa384129.aspx
        /// </summary>
        /// <param name="parentKey">Parent key. This only works against the HKLM</param>
        /// <param name="subKey">The sub key we want to read a value from</param>
        /// <param name="valueName">Specifies the name of the value to query</param>
        /// <param name="value">Out parameter - Value of given key/value</param>
        /// <returns>False if can't read any value</returns>
        private static bool readRegistryX64(RegistryKey parentKey, string subKey, string valueName, out string[] value)
        {
            string parentKeyName = parentKey.Name;
            value = null;

            if (parentKey != Registry.LocalMachine)
            {
                SetupLog.Write("readRegisterX64 only work for HKLM");
                return false;
            }
            // note: For Win64, if you want to read/write HKLM\Software\Foo, you need to read/write
            // HKLM\Software\Wow6432Node\Foo. The 32 bit installer will magically give us this behavior
            // for reads and writes. For enumerations of the hive, we need to use this PInvoke to
            // return the correct set of data for x86
            const int SAM_AND_X64_PLATFORM = 0x101;
            UIntPtr hklm = (UIntPtr)(0x80000002);
            IntPtr phkResult;
            UInt32 lpType;
            byte[] lpData = null;

            try
            {
                // This opens the key with SAM_AND_X64_PLATFORM so that the registry view named by
                // that flag is read instead of the one the process's bitness redirects to.
                RegOpenKeyEx_DllImport(hklm, subKey, 0, SAM_AND_X64_PLATFORM, out phkResult);

                // first, get the size of the buffer
                uint length = 0;
                // The first call passes a null buffer only to learn the value's size in bytes,
                // which length receives for the second call.
                RegQueryValueEx_DllImport(phkResult, valueName, 0, out lpType, lpData, ref length);

                lpData = new byte[length];
                // now, get the reg value
                if (0 == RegQueryValueEx_DllImport(phkResult, valueName, 0, out lpType, lpData, ref length))
                {
                    // convert to string array
                    ArrayList readArray = new ArrayList();
                    int strSnapPoint = 0;
                    char[] tempHolder = new char[length];

                    for (int i = 0; i < length; i++)
                    {
                        // Each byte is taken as one character, because the value arrives as a
                        // multi-string of single-byte characters separated by '\0'. For example,
                        // "MSSQLSERVER\0SQLEXPRESS\0\0" yields two names.
                        char c = (Char)lpData[i];
                        tempHolder[i - strSnapPoint] = c;
                        // A segment ends at a '\0' only after more than one character has been
                        // gathered. The second '\0' that closes the list starts an empty segment
                        // and adds nothing.
                        if (c == '\0' && i - strSnapPoint>1)
                        {
                            string foobar = new string(tempHolder);
                            foobar = foobar.Substring(0, i - strSnapPoint);
                            readArray.Add(foobar);
                            // The write index restarts after each terminator, so tempHolder is
                            // reused from position 0 for the next name.
                            strSnapPoint = i + 1;
                        }
                    }
                    value = new string[readArray.Count];
                    value = (string[])readArray.ToArray(typeof(string));
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                GlobalLog.LogError(ex, "readRegistryX64 encountered a problem.");
                return false;
            }

            return true;
        }

        private static string QuoteIdentifier(string name)
        {
            // Closing brackets are doubled so the name stays one identifier. For example, a]b
            // becomes [a]]b], and null becomes [].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        private static string EscapeLiteral(string value)
        {
            // Single quotes are doubled for use only inside a '...' literal. For example, O'Neil
            // becomes O''Neil.
            return (value ?? string.Empty).Replace("'", "''");
        }

        private string ValidDbName(string dbName)
        {
            // A null or empty name falls back to master, so calls without a database still
            // connect.
            if (dbName == null || dbName == string.Empty)
            {
                return "master";
            }
            else
            {
                return dbName;
            }
        }

        /// <summary>
        /// Parses the connection string for the product info database.
        /// </summary>
        /// <returns>True if connection string exists or false if an exception is caught or a connection to the database fails</returns>
        public bool VerifyProductInfoConnectionString()
        {
            // This replaces the shared connection string before checking it.
            ConnectionString = new IONBusinessConfig().GetProductInfoConnectionString();

            return VerifyConnection();
        }

        /// <summary>
        /// Checks to see if it possible to connect and change database to master.
        /// </summary>
        /// <returns>True if database connection is possible. </returns>
        public bool VerifyConnection()
        {
            if (ConnectionString == string.Empty)
                return false;

            SqlConnection connection = new SqlConnection(ConnectionString);
            try
            {
                connection.Open();
                connection.ChangeDatabase(ValidDbName("master"));
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandTimeout = m_Timeout;
                // USE takes no parameters. Running it against master confirms that the login can
                // open and use that database.
                command.CommandText = "use master";    // use database does not support parameters - using this to check the access
                command.ExecuteNonQuery();
            }
            catch
            {
                return false;
            }
            finally
            {
                connection.Close();
            }
            return true;
        }

        /// <summary>
        /// Checks to see if a database exists
        /// </summary>
        /// <param name="dbName">Name of the database</param>
        /// <returns>True if database exists</returns>
        public bool DatabaseExists(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            string commandString = "SELECT NAME FROM sysdatabases";
            // Names are compared with exact case against those in sysdatabases.
            foreach (string returned in executeQueryReader(commandString, "master", 0) ?? new string[0])
            {
                if (returned == dbName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///  Attach databse to server.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <param name="pathToMDF">Path to MDF file</param>
        /// <param name="pathToLDF">Path to LDF file</param>
        /// <returns>Empty string or error string</returns>
        public string AttachDatabase(string dbName, string pathToMDF, string pathToLDF)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            pathToMDF = CommonClass.RemoveWhiteSpace(pathToMDF);
            pathToLDF = CommonClass.RemoveWhiteSpace(pathToLDF);

            string commandString = string.Format("CREATE DATABASE {0} ON ( FILENAME = '{1}'), ( FILENAME = '{2}') FOR ATTACH", QuoteIdentifier(dbName), EscapeLiteral(pathToMDF), EscapeLiteral(pathToLDF));
            return ExecuteNonQuery(commandString, "master");
        }

        /// <summary>
        ///  Attach databse to server. Specify MDF and LDF name incase if they are not _Data and _Log which is
        ///  being used by attach database API 
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <param name="pathToMDF">Path to MDF file</param>
        /// <param name="pathToLDF">Path to LDF file</param>
        /// <returns>Empty string or error string</returns>
        public string AttachDatabaseWithName(string dbName, string connectionString, string pathToMDF, string pathToLDF, string MDFname, string LDFname)
        {
            // This replaces the shared static connection string before anything is checked.
            this.SetConnectionString(connectionString);
            // Check if database files exist on drive before attaching to the server
            if (File.Exists(!pathToMDF.Contains(MDFname) ? Path.Combine(pathToMDF, MDFname) : pathToMDF) == false || File.Exists(!pathToLDF.Contains(LDFname) ? Path.Combine(pathToLDF, LDFname) : pathToLDF) == false)
            {
                return string.Format(m_commonClassInst.GetLogString("LOG_DatabaseFilesMissing"), dbName);
            }

            dbName = CommonClass.RemoveWhiteSpace(dbName);
            pathToMDF = CommonClass.RemoveWhiteSpace(pathToMDF);
            pathToLDF = CommonClass.RemoveWhiteSpace(pathToLDF);
            MDFname = CommonClass.RemoveWhiteSpace(MDFname);
            LDFname = CommonClass.RemoveWhiteSpace(LDFname);

            // database is already attached - no need to attach again
            if (DatabaseExists(dbName))
            {
                return m_commonClassInst.GetLogString("LOG_Database_Exists") + dbName;
            }

            // MDF
            string mdfPath = !pathToMDF.Contains(MDFname) ? Path.Combine(pathToMDF, MDFname) : pathToMDF;

            // LDF
            string ldfPath = !pathToLDF.Contains(LDFname) ? Path.Combine(pathToLDF, LDFname) : pathToLDF;

            string commandString = string.Format("CREATE DATABASE {0} ON ( FILENAME = '{1}'), ( FILENAME = '{2}') FOR ATTACH", QuoteIdentifier(dbName), EscapeLiteral(mdfPath), EscapeLiteral(ldfPath));
            return ExecuteNonQuery(commandString, "master");
        }

        /// <summary>
        /// Detaches database.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string DetachDatabase(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and disconnects other sessions first,
            // because sp_detach_db fails while the database is in use.
            string commandString = "ALTER DATABASE " + QuoteIdentifier(dbName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            // The second argument of sp_detach_db is skipchecks. 'true' detaches without first
            // running UPDATE STATISTICS.
            string commandString2 = "sp_detach_db N'" + EscapeLiteral(dbName) + "', 'true'";

            if (DatabaseExists(dbName))
            {
                string[] commandStrings = { commandString, commandString2 };
                // Order matters here, because the database must already be single-user when the
                // detach runs.
                return executeTrans(commandStrings, "master");
            }
            else
            {
                return "Database [" + dbName + "] does not exist and cannot be detached";

            }
        }

        /// <summary>
        /// Deletes a database. 
        /// </summary>
        /// <param name="dbName">Name of the database to be deleted</param>
        /// <returns>Empty string or error string</returns>
        public string DeleteDatabase(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            // This forces other sessions off first, because DROP DATABASE fails while the database
            // is in use.
            string commandString = "ALTER DATABASE " + QuoteIdentifier(dbName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            string commandString2 = "DROP DATABASE " + QuoteIdentifier(dbName);

            if (DatabaseExists(dbName))
            {
                string[] commandStrings = { commandString, commandString2 };
                return executeTrans(commandStrings, "master");
            }
            else
            {
                return "Database [" + dbName + "] does not exist and cannot be detached";
            }
        }

        /// <summary>
        ///  Kills connections of given database.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string KillConnections(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            string commandString = "ALTER DATABASE " + QuoteIdentifier(dbName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            return ExecuteNonQuery(commandString, "master");
        }

        /// <summary>
        /// Used to add login to SQL Server 2005.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <param name="userName">Login name</param>
        /// <param name="userPassword">Login password</param>
        /// <returns>Empty string or error string</returns>
        public string AddLogin2005(string dbName, string userName, string userPassword)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            userName = CommonClass.RemoveWhiteSpace(userName);
            userPassword = CommonClass.RemoveWhiteSpace(userPassword);

            if (LoginExists(userName))
            {
                return m_commonClassInst.GetLogString("LOG_Login_Exists") + userName;
            }

            string commandString = string.Format("CREATE LOGIN {0} WITH PASSWORD = '{1}', DEFAULT_DATABASE = {2}, CHECK_EXPIRATION=OFF, CHECK_POLICY=OFF", QuoteIdentifier(userName), EscapeLiteral(userPassword), QuoteIdentifier(dbName));
            return ExecuteNonQuery(commandString, "master");
        }

        /// <summary>
        /// Adds a windows account in SQL Server.
        /// </summary>
        /// <param name="windowsDomainName">Windows domain name</param>
        /// <param name="windowsAccountName">Account Name</param>
        /// <returns>The output of the Execute Non-Query</returns>
        public string AddLoginFromWindows2005(string windowsDomainName, string windowsAccountName)
        {
            if (string.IsNullOrEmpty(windowsDomainName)) { throw new ArgumentNullException("windowsDomainName"); }
            if (string.IsNullOrEmpty(windowsAccountName)) { throw new ArgumentNullException("windowsAccountName"); }

            string fullyQualifiedLoginName = GetDelimitedWindowsLoginString(windowsDomainName.Trim(), windowsAccountName.Trim());

            // The bracketed form is accepted here because LoginExists removes the brackets before
            // comparing.
            if (LoginExists(fullyQualifiedLoginName))
            {
                return m_commonClassInst.GetLogString("LOG_Login_Exists") + fullyQualifiedLoginName;
            }

            // CREATE LOGIN does not take a variable for the name, so the name is passed as a
            // parameter and quoted with QUOTENAME inside dynamic SQL.
            SqlCommand command = new SqlCommand("DECLARE @Statement NVARCHAR(MAX); SET @Statement = N'CREATE LOGIN ' + QUOTENAME(@LoginName) + N' FROM WINDOWS'; EXEC(@Statement)");
            // The parameter takes the undelimited DOMAIN\account form, because QUOTENAME adds the
            // brackets on the server.
            command.Parameters.AddWithValue("@LoginName", GetWindowsLoginString(windowsDomainName.Trim(), windowsAccountName.Trim()));

            return ExecuteNonQuery(command, "master");
        }

        /// <summary>
        /// Returns a delimited string for windows login purposes.
        /// </summary>
        /// <param name="windowsDomainName">Name of the corresponding domain.</param>
        /// <param name="windowsAccountName">Account name.</param>
        /// <returns>A string containing a delimted login string</returns>
        private static string GetDelimitedWindowsLoginString(string windowsDomainName, string windowsAccountName)
        {
            return string.Format("[{0}]", GetWindowsLoginString(windowsDomainName, windowsAccountName));
        }

        /// <summary>
        /// Returns a non-delimited string for windows login purposes.
        /// </summary>
        /// <param name="windowsDomainName">Name of the corresponding domain.</param>
        /// <param name="windowsAccountName">Account name.</param>
        /// <returns>A string containing a non-delimited login string</returns>
        private static string GetWindowsLoginString(string windowsDomainName, string windowsAccountName)
        {
            return string.Format(@"{0}\{1}", windowsDomainName, windowsAccountName);
        }

        /// <summary>
        /// Adds ION login for SQL Server 2005.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string AddIonLogin2005(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            string userName = "ION";
            string userPassword = "ION_LOGIN_PASSWORD_PLACEHOLDER";

            if (LoginExists(userName))
            {
                return m_commonClassInst.GetLogString("LOG_Login_Exists") + userName;
            }

            string commandString = string.Format("CREATE LOGIN {0} WITH PASSWORD = '{1}', DEFAULT_DATABASE = {2}, CHECK_EXPIRATION=OFF, CHECK_POLICY=OFF", QuoteIdentifier(userName), EscapeLiteral(userPassword), QuoteIdentifier(dbName));
            return ExecuteNonQuery(commandString, "master");
        }

        /// <summary>
        /// Changes the logins associated with a user account in a database in SQL Server.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <param name="userName">User name</param>
        /// <param name="loginName">User login name</param>
        /// <returns>Empty string or error string</returns>
        public string MapSqlUserToLogin(string dbName, string userName, string loginName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            userName = CommonClass.RemoveWhiteSpace(userName);
            loginName = CommonClass.RemoveWhiteSpace(loginName);

            bool userExists = UserExists(userName, dbName);
            bool loginExists = LoginExists(loginName);
            // The single & evaluates both checks, so the message below always reports both values.
            if (userExists & loginExists)
            {
                // Update_one relinks the database user to the login's SID, which an attached
                // database's users need when the login was created on this server.
                SqlCommand command = new SqlCommand("sp_change_users_login 'Update_one', @userName, @loginName");
                command.Parameters.AddWithValue("@userName", userName);
                command.Parameters.AddWithValue("@loginName", loginName);
                return ExecuteNonQuery(command, dbName);
            }
            else
            {
                return ("userExists value: " + userExists + " and loginExists value: " + loginExists);
            }
        }

        /// <summary>
        /// Removes the SQL server login.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <returns>Empty string or error string</returns>
        public string RemoveLogin(string userName)
        {
            if (LoginExists(userName))
            {
                userName = CommonClass.RemoveWhiteSpace(userName);

                string commandString = "DROP LOGIN " + QuoteIdentifier(userName);
                return ExecuteNonQuery(commandString, "master");
            }
            else
                return "";
        }

        /// <summary>
        /// Checks SQL login name
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <returns>True if login exists</returns>
        public bool LoginExists(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("userName");
            }

            userName = ConfigureSQL.RemoveLoginDelimiterCharacters(userName);

            SqlCommand command = new SqlCommand("SELECT NAME FROM syslogins WHERE NAME = @userName");
            command.Parameters.AddWithValue("@userName", userName.Trim());

            // The stored name must equal the requested name exactly, after brackets and
            // surrounding spaces are removed.
            if (ExecuteScalar(command, "master") == userName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes any [ or ] from login string
        /// </summary>
        /// <param name="delimitedLoginString">String that contains a delimited login</param>
        /// <returns>A clean login string</returns>
        private static string RemoveLoginDelimiterCharacters(string delimitedLoginString)
        {
            // Null or empty input throws before any trimming.
            if (string.IsNullOrEmpty(delimitedLoginString)) { throw new ArgumentNullException("delimitedLoginString"); }

            delimitedLoginString = delimitedLoginString.Trim();
            delimitedLoginString = delimitedLoginString.Replace("[", string.Empty);
            delimitedLoginString = delimitedLoginString.Replace("]", string.Empty);

            return delimitedLoginString;
        }

        /// <summary>
        /// Checks SQL user name
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>True if login exists</returns>
        public bool UserExists(string userName, string dbName)
        {
            userName = CommonClass.RemoveWhiteSpace(userName);

            SqlCommand command = new SqlCommand("SELECT NAME FROM sysusers WHERE NAME = @userName");
            command.Parameters.AddWithValue("@userName", userName);
            if (ExecuteScalar(command, dbName) == userName)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Add sysadmin role on server to given SQL user.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <returns>Empty string or error string</returns>
        public string AddSysAdminRole(string userName)
        {
            userName = CommonClass.RemoveWhiteSpace(userName);

            SqlCommand command = new SqlCommand("sp_addsrvrolemember @userName, 'sysadmin'");
            command.Parameters.AddWithValue("@userName", userName);
            return ExecuteNonQuery(command, "master");
        }

        /// <summary>
        /// Removes sysadmin role on server to given SQL user.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <returns>Empty string or error string</returns>
        public string RemoveSysAdminRole(string userName)
        {
            userName = CommonClass.RemoveWhiteSpace(userName);

            SqlCommand command = new SqlCommand("sp_dropsrvrolemember @userName , 'sysadmin'");
            command.Parameters.AddWithValue("@userName", userName);
            return ExecuteNonQuery(command, "master");
        }

        /// <summary>
        /// Creates database user if user does not exist.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string CreateUser(string userName, string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            userName = CommonClass.RemoveWhiteSpace(userName);

            string returnString = string.Empty;
            if (!UserExists(userName, dbName))
            {
                SqlCommand command = new SqlCommand("sp_adduser @userName");
                command.Parameters.AddWithValue("@userName", userName);
                returnString = ExecuteNonQuery(command, dbName);
            }
            return returnString;
        }

        /// <summary>
        /// Creates a new database user for the corresponding windows domain user account.
        /// </summary>
        /// <param name="windowsDomainName">Windows domain</param>
        /// <param name="windowsAccountName">Windows account name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string CreateUserFromWindowsLogin(string windowsDomainName, string windowsAccountName, string dbName)
        {
            // The login is built as [DOMAIN\account], while the database user is named by the
            // account alone.
            string loginName = ConfigureSQL.GetDelimitedWindowsLoginString(windowsDomainName, windowsAccountName);
            string userName = windowsAccountName;
            return CreateDatabaseUserForLogin(userName, loginName, dbName);
        }

        /// <summary>
        /// Creates database user for SQL Server 2005 if user does not exist.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        /// <remarks>Overload that is kept for backwards compatability.</remarks>
        public string CreateUser2005(string userName, string dbName)
        {
            // The SQL login and the database user share the same name here.
            return this.CreateDatabaseUserForLogin(userName, userName, dbName);
        }

        /// <summary>
        /// Creates a new database user for an SQL Server Login.
        /// </summary>
        /// <param name="userName">The name of the database level username you are going to create</param>
        /// <param name="loginName">The login name needs to be delimited if it is a Windows domain account.</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        private string CreateDatabaseUserForLogin(string userName, string loginName, string dbName)
        {
            if (string.IsNullOrEmpty(dbName)) { throw new ArgumentNullException("dbName"); }
            if (string.IsNullOrEmpty(loginName)) { throw new ArgumentNullException("loginName"); }
            if (string.IsNullOrEmpty(userName)) { throw new ArgumentNullException("userName"); }

            string returnString = string.Empty;

            if (!UserExists(userName.Trim(), dbName.Trim()))
            {
                // CREATE USER also needs literal names, so both are passed as parameters and
                // quoted by QUOTENAME in dynamic SQL.
                SqlCommand command = new SqlCommand("DECLARE @Statement NVARCHAR(MAX); SET @Statement = N'CREATE USER ' + QUOTENAME(@UserName) + N' FOR LOGIN ' + QUOTENAME(@LoginName); EXEC(@Statement)");
                command.Parameters.AddWithValue("@UserName", userName.Trim());
                // Brackets are removed before QUOTENAME adds its own, so they are not doubled.
                command.Parameters.AddWithValue("@LoginName", ConfigureSQL.RemoveLoginDelimiterCharacters(loginName));
                returnString = ExecuteNonQuery(command, dbName.Trim());
            }

            return returnString;
        }

        /// <summary>
        /// Creates a database SQL Server Database Role.
        /// </summary>
        /// <param name="roleName">The name of the database role to create</param>
        /// <param name="dbName">The database to apply this to.</param>
        /// <returns>Empty string or error string</returns>
        public string CreateRole(string roleName, string dbName)
        {
            if (string.IsNullOrEmpty(roleName)) { throw new ArgumentNullException("roleName"); }
            if (string.IsNullOrEmpty(dbName)) { throw new ArgumentNullException("dbName"); }

            string returnString = string.Empty;

            if (!RoleExists(roleName.Trim(), dbName.Trim()))
            {
                // CREATE ROLE needs a literal name, so it is built through QUOTENAME and EXEC.
                SqlCommand command = new SqlCommand("DECLARE @Statement NVARCHAR(MAX); SET @Statement = N'CREATE ROLE ' + QUOTENAME(@RoleName); EXEC(@Statement)");
                command.Parameters.AddWithValue("@RoleName", roleName.Trim());
                returnString = ExecuteNonQuery(command, dbName.Trim());
            }

            return returnString;
        }

        /// <summary>
        /// Checks if an SQL Server Database Role exists.
        /// </summary>
        /// <param name="roleName">The name of the database role you are looking for.</param>
        /// <param name="dbName">The database you want to look in</param>
        /// <returns>True if the role exists</returns>
        public bool RoleExists(string roleName, string dbName)
        {
            if (string.IsNullOrEmpty(roleName)) { throw new ArgumentNullException("roleName"); }
            if (string.IsNullOrEmpty(dbName)) { throw new ArgumentNullException("dbName"); }

            SqlCommand command = new SqlCommand("select name from sys.database_principals where name=@RoleName and Type = \'R\'");
            command.Parameters.AddWithValue("@RoleName", roleName.Trim());

            if (ExecuteScalar(command, dbName) == roleName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies an EXECUTE permission on a Stored Procedure, Function or View to a SQL DB Role.
        /// </summary>
        /// <param name="objectName">The Stored Procedure, Function or View you wish to apply the EXECTUE permission to.</param>
        /// <param name="roleName">The SQL Server database role you wish to apply the permission to.</param>
        /// <param name="dbName">The database you want to make the changes in.</param>
        /// <returns>Empty string or error string</returns>
        public string GrantExecuteOnProcedureToRole(string objectName, string roleName, string dbName)
        {
            if (string.IsNullOrEmpty(objectName)) { throw new ArgumentNullException("roleName"); }
            if (string.IsNullOrEmpty(roleName)) { throw new ArgumentNullException("roleName"); }
            if (string.IsNullOrEmpty(dbName)) { throw new ArgumentNullException("dbName"); }

            SqlCommand command = new SqlCommand("EXEC(\'GRANT EXECUTE ON \' + @ObjectName + \' TO \' + @RoleName)");
            command.Parameters.AddWithValue("@ObjectName", objectName.Trim());
            command.Parameters.AddWithValue("@RoleName", roleName.Trim());
            return ExecuteNonQuery(command, dbName.Trim());
        }

        /// <summary>
        /// Removes database user.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string RemoveUser(string userName, string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            userName = CommonClass.RemoveWhiteSpace(userName);

            SqlCommand command = new SqlCommand("sp_dropuser @userName");
            command.Parameters.AddWithValue("@userName", userName);
            return ExecuteNonQuery(command, dbName);
        }

        /// <summary>
        /// Add owner role on database to given SQL user.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string AddOwnerRole(string userName, string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            userName = CommonClass.RemoveWhiteSpace(userName);

            SqlCommand command = new SqlCommand("sp_addrolemember N'db_owner', @userName");
            command.Parameters.AddWithValue("@userName", userName);
            return ExecuteNonQuery(command, dbName);
        }

        /// <summary>
        /// Adds role membership to a database user.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="roleName">Database level role (operator,viewer, etc.)</param>
        /// <param name="dbName">An SQL database</param>
        /// <returns>Empty string or error string</returns>
        public string AddRoleMember(string userName, string roleName, string dbName)
        {
            if (string.IsNullOrEmpty(userName)) { throw new ArgumentNullException("userName"); }
            if (string.IsNullOrEmpty(roleName)) { throw new ArgumentNullException("roleName"); }
            if (string.IsNullOrEmpty(dbName)) { throw new ArgumentNullException("dbName"); }

            SqlCommand command = new SqlCommand("sp_addrolemember");
            // Binding by parameter name (@rolename, @membername) means the order in which the
            // parameters are added does not matter.
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@rolename", roleName.Trim());
            command.Parameters.AddWithValue("@membername", userName.Trim());
            return this.ExecuteNonQuery(command, dbName.Trim());
        }

        /// <summary>
        /// Changes owner of database
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string ChangeOwnerRole(string userName, string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            userName = CommonClass.RemoveWhiteSpace(userName);

            SqlCommand command = new SqlCommand("sp_changedbowner @userName");
            command.Parameters.AddWithValue("@userName", userName);
            return ExecuteNonQuery(command, dbName);
        }

        /// <summary>
        /// Makes an SQL DataSourceEnumerator call and returns all SQL Server's in an array. Optionally can
        /// include the SQL Server instance name after each server name.
        /// </summary>
        /// <param name="includeInstance">Any server found including the name of the instance</param>
        /// <returns>A string array containing SQL servers</returns>
        public string[] GetServerListEnum(bool includeInstance)
        {
            ArrayList arrServers = new ArrayList();
            LastErrorString = string.Empty;
            string[] serverArray;
            try
            {
                DataTable serverDataTable = SqlDataSourceEnumerator.Instance.GetDataSources();
                foreach (DataRow row in serverDataTable.Rows)
                {
                    if (!(row["InstanceName"] == DBNull.Value))
                    {
                        if (includeInstance)
                        {
                            arrServers.Add(((string)row["ServerName"]) + @"\" + row["InstanceName"]);
                        }
                        else
                        {
                            arrServers.Add((string)row["ServerName"]);
                        }
                    }
                    else
                    {
                        arrServers.Add((string)row["ServerName"]);
                    }
                }

                // Local instances found in the registry fill in servers that the network browse
                // missed. Instance names are added only when includeInstance is true.
                serverArray = GetLocalServerList();
                foreach (string serverFromArray in serverArray)
                {
                    // Contains compares with exact case, so the same server reported in different
                    // case can appear twice.
                    if (arrServers.Contains(serverFromArray) == false && (serverFromArray.Contains(@"\") == false || includeInstance))
                    {
                        arrServers.Add(serverFromArray);
                    }
                }
            }
            catch (Exception e)
            {
                LastErrorString = e.ToString();

                GlobalLog.LogError(e, "GetServerListEnum(includeInstance = {0}) encountered a problem.", includeInstance);
                return null;
            }

            return (string[])arrServers.ToArray(typeof(string));
        }

        /// <summary>
        /// Makes an SQL DataSourceEnumerator call and gets all SQL Server's 
        /// </summary>
        /// <param name="includeInstance">Any server found including the name of the instance</param>
        /// <returns>Delimited results buffer of one or multiple SQL Servers</returns>
        public string GetServerListEnumDelim(bool includeInstance)
        {
            LastErrorString = string.Empty;

            try
            {
                string[] values = GetServerListEnum(includeInstance);
                string strRetval = string.Empty;
                // A null list from a failed lookup throws here and returns "".
                foreach (string s in values)
                {
                    // Every name is followed by '|', so the result ends with one, as in "A|B\C|".
                    // No servers gives "".
                    strRetval = strRetval + s + "|";
                }
                return (strRetval);
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "GetServerListEnumDelim(includeInstance = {0}) encountered a problem.", includeInstance);

                LastErrorString = e.ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks registry for sql server list
        /// </summary>
        /// <returns>String array of SQL server(s)</returns>
        public string[] GetLocalServerList()
        {
            ArrayList arrServers = new ArrayList();
            LastErrorString = string.Empty;
            string[] regValue = null;  // 32-bit regstry value
            string[] regValueX64 = null; //64-bit regstry value
            string[] computeResult = null;

            try
            {
                readRegistry(Registry.LocalMachine, @"SOFTWARE\Microsoft\Microsoft SQL Server", "InstalledInstances", out regValue);
                if (CommonClass.osType64bit == true)
                {
                    // The second view is read only on 64-bit Windows. On 32-bit Windows,
                    // regValueX64 stays null and only regValue counts.
                    readRegistryX64(Registry.LocalMachine, @"SOFTWARE\Microsoft\Microsoft SQL Server", "InstalledInstances", out regValueX64);
                }

                int resultSize = 0;
                if (regValue != null)
                {
                    resultSize = resultSize + regValue.Length;
                }
                if (regValueX64 != null)
                {
                    resultSize = resultSize + regValueX64.Length;
                }

                // The two registry arrays are joined into one array. For example, two 32-bit names
                // and one 64-bit name give three entries, with the 64-bit names copied after the
                // 32-bit ones.
                if (resultSize > 0)
                {
                    int count = 0;
                    computeResult = new string[resultSize];
                    if (regValue != null)
                    {
                        regValue.CopyTo(computeResult, count);
                        count = regValue.Length;
                    }
                    if (regValueX64 != null)
                    {
                        regValueX64.CopyTo(computeResult, count);
                    }
                }

                if (computeResult != null)
                {
                    // The 32-bit and 64-bit lists can name the same instance, so each name is
                    // added only once.
                    foreach (string s in computeResult)
                    {
                        // The default instance is reached by the bare machine name. A named
                        // instance is reached as MACHINE\INSTANCE.
                        if (s == "MSSQLSERVER")
                        {
                            if (arrServers.Contains(Environment.MachineName) == false)
                            {
                                arrServers.Add(Environment.MachineName);
                            }
                        }
                        else
                        {
                            if (arrServers.Contains(Environment.MachineName + @"\" + s) == false)
                            {
                                arrServers.Add(Environment.MachineName + @"\" + s);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "GetLocalServerList encountered a problem.");

                LastErrorString = e.ToString();
                return null;
            }

            return (string[])arrServers.ToArray(typeof(string));
        }

        /// <summary>
        /// Checks registry for sql server list
        /// </summary>
        /// <returns>Delimited results buffer of local SQL Server(s)</returns>
        public string GetLocalServerListDelim()
        {
            LastErrorString = string.Empty;

            try
            {
                string[] values = GetLocalServerList();
                string strRetval = string.Empty;
                foreach (string s in values)
                {
                    strRetval = strRetval + s + "|";
                }
                return strRetval;
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "GetLocalServerListDelim encountered a problem.");

                LastErrorString = e.ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks registry for sql server list
        /// </summary>
        /// <param name="serverName">Name of the server to check</param>
        /// <returns>True if server is local</returns>
        public bool IsServerLocal(string serverName)
        {
            serverName = CommonClass.RemoveWhiteSpace(serverName);

            LastErrorString = string.Empty;
            string[] arrLocalServers = GetLocalServerList();

            try
            {
                // A null list from a failed registry read throws here and yields false.
                foreach (string localServer in arrLocalServers)
                {
                    // Server names are compared without regard to case.
                    if (localServer.ToUpper() == serverName.ToUpper())
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "IsServerLocal(serverName = {0}) encountered a problem.", serverName);

                LastErrorString = e.ToString();
                return false;
            }

            return false;
        }

        /// <summary>
        /// Sets connection string.
        /// </summary>
        /// <param name="connectionString">Database connection string</param>
        public void SetConnectionString(string connectionString)
        {
            ConnectionString = CommonClass.RemoveWhiteSpace(connectionString);
        }

        /// <summary>
        /// Retrieves the last connection string that was set in the ConfigureSQL class
        /// </summary>
        /// <returns>Connection String</returns>
        public string GetConnectionString()
        {
            return ConnectionString;
        }

        /// <summary>
        /// Gets last error string.
        /// </summary>
        /// <returns>Last error</returns>
        public string GetLastErrorString()
        {
            return LastErrorString;
        }

        /// <summary>
        /// Determines if the authentication mode is set to mixed (not windows only)
        /// </summary>
        /// <returns>True if the authentication mode is set to mixed (not windows only)</returns>
        public bool IsAuthMixedMode()
        {
            // A failed query returns an empty string, which reads as not mixed.
            if (GetAuthenticationMode() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the authentication method that this server is connected with
        /// </summary>
        /// <returns>a string decribing the connection type. 1 for Windows, 0 for Mixed</returns>
        public string GetAuthenticationMode()
        {
            // IsIntegratedSecurityOnly is 1 for Windows-only authentication and 0 for mixed. It is
            // converted to a one-character string so callers can compare it with "0" or "1".
            string sqlString = "SELECT LTRIM(CONVERT(char(1), SERVERPROPERTY('IsIntegratedSecurityOnly')))";

            string retValue = ExecuteScalar(sqlString, "master");

            return retValue;
        }

        /// <summary>
        /// Checks if given login ie. loggeed in user has SA rights.
        /// </summary>
        /// <param name="login">Login name</param>
        /// <returns>If user has rights returns true else returns false</returns>
        public bool DomainLoginhasSARights(string login)
        {
            login = CommonClass.RemoveWhiteSpace(login);

            string commandString = "xp_logininfo 'BUILTIN\\Administrators','MEMBERS'";
            // The local Administrators group is found by its well-known SID, because its display
            // name differs between Windows language editions.
            string administratorGroupName = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)).ToString();
            commandString = commandString.Replace(@"BUILTIN\Administrators", administratorGroupName);
            LastErrorString = string.Empty;

            try
            {
                // Column 0 of the xp_logininfo output is the account name. The comparison below
                // ignores case.
                string[] arrValues = executeQueryReader(commandString, "master", 0);
                foreach (string returned in arrValues)
                {
                    if (returned.ToUpper() == login.ToUpper())
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "DomainLoginhasSARights(logIn = {0}) encountered a problem.", login);

                LastErrorString = e.ToString();
                return false;
            }

            GlobalLog.LogError("DomainLoginhasSARights(logIn = {0}) was not successful.", login);
            return false;
        }

        /// <summary>
        /// Checks if loggeed in user is SA.
        /// </summary>
        /// <param name="login">Login name</param>
        /// <returns>if user is SA then returns true else returns false</returns>
        public bool LocalLoginIsSA(string login)
        {
            string commandString = "sp_helpsrvrolemember 'sysadmin'";
            login = CommonClass.RemoveWhiteSpace(login);

            // Column 1 of sp_helpsrvrolemember is MemberName, and the first column is the role.
            string[] arrValues = executeQueryReader(commandString, "master", 1);
            foreach (string returned in arrValues ?? new string[0])
            {
                if (returned.ToUpper() == login.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Changes password of SQL user
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="oldpassword">Old password</param>
        /// <param name="password">New password</param>
        /// <returns>Empty string or error string</returns>
        public string ChangePassword(string userName, string oldpassword, string password)
        {
            userName = CommonClass.RemoveWhiteSpace(userName);
            password = CommonClass.RemoveWhiteSpace(password);
            oldpassword = CommonClass.RemoveWhiteSpace(oldpassword);

            // sp_password takes old password, new password and login, in that order. The
            // parameters are bound by name, so their order in the collection does not matter.
            SqlCommand command = new SqlCommand("sp_password @oldpassword, @password, @userName");
            command.Parameters.AddWithValue("@password", password);
            command.Parameters.AddWithValue("@userName", userName);
            command.Parameters.AddWithValue("@oldpassword", oldpassword);
            return ExecuteNonQuery(command, "master");
        }

        /// <summary>
        /// Changes the Authentication Mode to Mixed
        /// </summary>
        /// <returns>Empty string or error string</returns>
        public string ChangeAuthModeToMixed()
        {
            return ExecuteNonQuery(@"xp_instance_regwrite N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer', N'LoginMode', REG_DWORD, 2", "master");
        }

        /// <summary>
        /// Changes the Authentication Mode and restarts the Service if it is started and value is set to 1 meaning Windows Only
        /// </summary>
        /// <param name="serviceName">Service Name</param>
        /// <param name="timeout">Service restart timeoutin seconds.</param>
        /// <returns>Empty string or error string</returns>
        public string ChangeAuthModeToMixedAndRestart(string serviceName, int timeout)
        {
            string value = string.Empty;
            // Only a Windows-only server is changed and restarted. A mixed server, or a failed
            // query, leaves the service running.
            if (GetAuthenticationMode() == "1")
            {
                value = ExecuteNonQuery(@"xp_instance_regwrite N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer', N'LoginMode', REG_DWORD, 2", "master");

                // restart the service here
                NTServiceController tempController = new NTServiceController();

                // The new login mode takes effect only after the service restarts.
                SetupLog.Write(tempController.StopServiceWithTimeout(serviceName, timeout));
                SetupLog.Write(tempController.StartServiceWithTimeout(serviceName, timeout));
                // Pooled connections to the stopped service are unusable, so the pools are cleared
                // before the next connection is opened.
                SqlConnection.ClearAllPools();

                if (value == null)
                {
                    return string.Empty;
                }
            }

            return value;
        }

        /// <summary>
        /// Changes database name.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <param name="newDbName">New name</param>
        /// <returns>Empty sring or error string</returns>
        public string ChangeDBName(string dbName, string newDbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            newDbName = CommonClass.RemoveWhiteSpace(newDbName);

            string commandString = string.Format("ALTER DATABASE {0} MODIFY NAME = {1}", QuoteIdentifier(dbName), QuoteIdentifier(newDbName));
            return ExecuteNonQuery(commandString, "master");
        }

        /// <summary>
        /// Reads SQL commands from file and executes them.
        /// </summary>
        /// <param name="sqlScriptPath">Path of file which contains sql commands</param>
        /// <param name="sqlScriptFile">Name of file which contains sql commands</param>
        /// <param name="dbName">Database name</param>
        /// <returns>True if queries executes properly.</returns>
        public bool RunScriptFromFileWithReplace(string sqlScriptPath, string sqlScriptFile, string dbName)
        {
            try
            {
                string sqlScriptPathandFile = Path.Combine(sqlScriptPath, sqlScriptFile);
                if (File.Exists(sqlScriptPathandFile))
                {
                    string strQuery = CommonClass.TryReadFile(sqlScriptPathandFile);
                    // Every "--name--" in the script becomes the database name before it runs.
                    strQuery = strQuery.Replace("--name--", dbName);
                    return RunQuery(strQuery, dbName);
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "RunScriptFromFileWithReplace encountered a problem.");
            }

            return false;
        }

        /// <summary>
        /// Reads SQL commands from file and executes them.
        /// </summary>
        /// <param name="sqlScriptPath">Path of file which contains sql commands</param>
        /// <param name="sqlScriptFile">Name of file which contains sql commands</param>
        /// <param name="dbName">Database name</param>
        /// <param name="path">the path to use to replace --path-- in the script. Can be a null or whitespace.</param>
        /// <returns>True if queries executes properly.</returns>
        public bool RunScriptFromFileWithPathReplace(string sqlScriptPath, string sqlScriptFile, string dbName, string path)
        {
            try
            {
                string sqlScriptPathandFile = Path.Combine(sqlScriptPath, sqlScriptFile);
                if (File.Exists(sqlScriptPathandFile))
                {
                    GlobalLog.Log(GlobalLog.LogLevel.Debug, "RunScriptFromFileWithPathReplace is executing script {0}", sqlScriptPathandFile);
                    string strQuery = CommonClass.TryReadFile(sqlScriptPathandFile);
                    if (!string.IsNullOrWhiteSpace(dbName))
                    {
                        strQuery = strQuery.Replace("--name--", dbName);
                    }
                    // Each placeholder is replaced only when a value is supplied. Otherwise
                    // "--path--" or "--name--" stays in the script as a T-SQL comment.
                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        strQuery = strQuery.Replace("--path--", path);
                    }
                    return RunQuery(strQuery, dbName);
                }
                else
                {
                    GlobalLog.Log(GlobalLog.LogLevel.Warning, "RunScriptFromFileWithPathReplace file {0} does not exist.", sqlScriptPathandFile);
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "RunScriptFromFileWithPathReplace encountered a probelm.");
            }

            return false;
        }

        /// <summary>
        /// Reads SQL commands from file and executes them.
        /// </summary>
        /// <param name="sqlScriptPath">Path of file which contains sql commands</param>
        /// <param name="sqlScriptFile">Name of file which contains sql commands</param>
        /// <param name="dbName">Database name</param>
        /// <returns>True if queries executes properly.</returns>
        public bool RunScriptFromFile(string sqlScriptPath, string sqlScriptFile, string dbName)
        {
            try
            {
                string sqlScriptPathandFile = Path.Combine(sqlScriptPath, sqlScriptFile);
                if (File.Exists(sqlScriptPathandFile))
                {
                    string strQuery = CommonClass.TryReadFile(sqlScriptPathandFile);
                    return RunQuery(strQuery, dbName);
                }
                else
                {
                    GlobalLog.Log(GlobalLog.LogLevel.Warning, "RunScriptFromFile file {0} does not exist.", sqlScriptPathandFile);
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "RunScriptFromFile encountered a probelm.");
            }

            return false;
        }

        /// <summary>
        /// Executes the specified SQL statement(s) 
        /// </summary>
        /// <param name="sqlQuery">SQL String to be Executed</param>
        /// <param name="dbName">Database Name that the query will be run against</param>
        /// <returns><c>True</c> if successful; <c>false</c> otherwise</returns>
        public bool RunQuery(string sqlQuery, string dbName)
        {
            sqlQuery = CommonClass.RemoveWhiteSpace(sqlQuery);
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            if (ConnectionString == string.Empty)
            {
                GlobalLog.LogError("RunQuery was called with out a connection string beging set.");
                // This method throws on a missing connection string, where most other helpers in
                // this class return an error value.
                throw new Exception("ConnectionString property was Empty and this method cannot continue.  Define ConnectionString in your broker using <SetConnectionString> request method.");
            }

            SqlConnection conn = new SqlConnection(ConnectionString);

            try
            {
                conn.Open();
                // Unlike the other helpers, there is no fallback to master here. An empty dbName
                // makes ChangeDatabase throw, and the method returns false.
                conn.ChangeDatabase(dbName);
                // SQL Server PRINT output and informational messages arrive through this event and
                // are only logged. They do not affect the result.
                conn.InfoMessage += new SqlInfoMessageEventHandler(OnInfoMessage);

                // The script is split into batches at lines holding only "GO", optionally padded
                // with spaces or tabs or followed by a "--" comment, because SqlCommand does not
                // accept GO itself.
                foreach (string command in Regex.Split(sqlQuery, @"^[ \t]*GO[ \t]*(?:--.*)?\r?$", RegexOptions.Multiline))
                {
                    // Only CR and LF are trimmed. A piece that is then empty or just "GO", such as
                    // from two separators in a row, is skipped.
                    string strippedCommand = command.Trim(new char[] { '\r', '\n' });

                    if (strippedCommand != "GO" && strippedCommand != string.Empty)
                    {
                        // Batches run in order on one connection without a transaction. A failing
                        // batch stops the rest, and earlier batches stay applied.
                        SqlCommand sqlScriptCommand = new SqlCommand(strippedCommand, conn);
                        sqlScriptCommand.CommandTimeout = m_Timeout;
                        sqlScriptCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "RunQuery encountered a problem executing query {0}.", sqlQuery);
                return false;
            }
            finally
            {
                conn.Close();
            }
            return true;
        }

        /// <summary>
        /// Support method for receiving messages from SQL Server.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="args">Event arguments - dumped to the log to check for error messages on failed SQL tasks</param>
        protected void OnInfoMessage(object sender, SqlInfoMessageEventArgs args)
        {
            GlobalLog.Log(GlobalLog.LogLevel.Info, "RunQuery recieved a message: {0}", args.Message);
        }

        /// <summary>
        /// Takes a conditional query string, an update query string, the database to query in and a condition that has to match
        /// and runs the update query only when the condition does not match.
        /// </summary>
        /// <param name="conditionQuery">Query string that will run against the database using the ExecuteScalar method</param>
        /// <param name="updateQuery">Query String that will run against the database</param>
        /// <param name="dbName">The database that the query is run against</param>
        /// <param name="checkValue">This is the return value expected from the ExecuteScalar method. </param>
        /// <returns><c>True</c> if the ExecuteScalar does not return the check value and the updating query executes successfully; <c>false</c> otherwise</returns>
        public bool RunConditionalQuery(string conditionQuery, string updateQuery, string dbName, string checkValue)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return false;
            }

            // An exact match with checkValue means the update is already applied, and it counts as
            // success.
            if (RowExists(conditionQuery, dbName, checkValue))
            {
                return true;
            }

            return RunQuery(updateQuery, dbName);
        }

        /// <summary>
        /// Takes a conditional query string, database name, check value and component catalog information
        /// Calls a native code to run against the database using the ExectueScalar method and 
        /// calls the COM object if it does not match the check value
        /// </summary>
        /// <param name="conditionQuery">Query strint that will run against the database using ExecuteScalar</param>
        /// <param name="dbName">The database that the query is run against</param>
        /// <param name="checkValue">This is the return value expected from the ExectueScalar method</param>
        /// <param name="sProgId">Component Catalog Program ID String</param>
        /// <param name="sMember">COM Object Member Name String</param>
        /// <param name="sArgs">Parameters to be passed to the method</param>
        /// <returns><c>True</c> if ExecuteScalar return the check value and returns true from RunCallComObject; <c>false</c> otherwise.</returns>
        public bool RunConditionalCallComObject(string conditionQuery, string dbName, string checkValue, string sProgId, string sMember, string sArgs)
        {
            WinUtilities tempWinUtil = new WinUtilities();
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return false;
            }

            // The COM call runs only when the condition query does not return checkValue.
            if (RowExists(conditionQuery, dbName, checkValue))
            {
                return true;
            }
            return tempWinUtil.RunCallComObject(sProgId, sMember, sArgs);
        }
        
        /// <summary>
        /// Used for the 11.0.38 installer, this method parses CC installed languages and calls a stored procedure to add missing languages to the database.
        /// </summary>
        /// <param name="langString">String containing language info for installed languages</param>
        /// <param name="dbName">Database containing Internationalization stored procedure</param>
        /// <returns>True when the method executes, except if SQL raises an error.</returns>
        public bool UpdateLanguageTable(string langString, string dbName)
        {
            if (string.IsNullOrWhiteSpace(langString) || string.IsNullOrWhiteSpace(dbName))
            {
                GlobalLog.LogError("UpdateLanguageTable was called with an empty paramater.");
                return false;
            }

            try
            {
                // The input format is as follows: Name1;En1;Loc1|Name2;En2;Loc2
                // Each language is separated by '|' and its three values by ';'.
                // Errors raised inside SQL come back within the output string of ExecuteNonQuery.

                string output = string.Empty;
                // First, split the incoming array on "|"
                foreach (string[] actualLangString in langString.Split(new char[] { '|' }).Select(language => language.Split(new char[] { ';' })))
                {
                    // Each entry needs three ';' parts (name, English name, local name). Fewer
                    // parts throw, and the method returns false.
                    SqlCommand command = new SqlCommand("EXEC [Internationalization].[AddOrUpdateLanguage] @name , @english, @local");
                    command.Parameters.AddWithValue("@name", actualLangString[0]);
                    command.Parameters.AddWithValue("@english", actualLangString[1]);
                    command.Parameters.AddWithValue("@local", actualLangString[2]);
                    output += this.ExecuteNonQuery(command, dbName);
                }

                //ExecuteNonQuery blurbs SQL errors and exceptions into it's output, so watch for those.
                output = output.ToUpperInvariant();
                // Results are joined into one string, and any occurrence of ERROR or EXCEPTION in
                // it, in any case, fails the whole call.
                if (output.Contains("EXCEPTION") || output.Contains("ERROR"))
                {
                    GlobalLog.LogError("UpdateLanguageTable detected a problem in the following output: {0}", output);
                    return false;
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "UpdateLanguageTable encountered a problem.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Take the string provided and update the SI config file with it.  If the family name can be matched to an item
        /// in the DB, its signature is written instead of the string provided.  If the file name or the string paramater 
        /// is blank or null, don't create a config file entry.
        /// </summary>
        /// <param name="filePath">Path to config file</param>
        /// <param name="fileName">Name of config file</param>
        /// <param name="oldString">Not used</param>
        /// <param name="newString">String to be written into config file.</param>
        /// <param name="dsdFamilyName">Family name of the data source to look up</param>
        /// <param name="dbName">Database containing the data sources</param>
        /// <returns>True if the config file was updated</returns>
        public bool SetDSDSignature(string filePath, string fileName, string oldString, string newString, string dsdFamilyName, string dbName)
        {
            if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(newString))
            {
                return false;
            }

            // assume the use has provided an actual GUID
            string signatureValue = newString;

            // check to see if the family name is a valid item in the database
            SqlCommand queryCheck = new SqlCommand("SELECT [Signature] FROM ApplicationModules.DataSourceBus.DataSource where [FamilyName] = @dsdFamilyName");
            queryCheck.Parameters.AddWithValue("@dsdFamilyName", dsdFamilyName);

            Guid tempGuid;
            // Guid.TryParse fails on null, empty or error text, so any failed lookup keeps the
            // caller's newString.
            if (Guid.TryParse(ExecuteScalar(queryCheck, dbName), out tempGuid))
            {
                signatureValue = tempGuid.ToString();
            }
            SetConfigFileValue("DataSourceSignature", signatureValue, filePath, fileName);
            return true;
        }

        /// <summary>
        /// Takes a conditional query string, an update query string, the database to query in and a condition that has to match
        /// and runs the update query only when the condition does not match.
        /// </summary>
        /// <param name="conditionQuery">Query string that will run against the database using the ExecuteScalar method</param>
        /// <param name="sqlScriptPath">The directory where the Script is to run</param>
        /// <param name="sqlScriptFile">The script to run if the <paramref name="conditionQuery"/> fails.</param>
        /// <param name="dbName">The database that the query is run against</param>
        /// <param name="checkValue">This is the return value expected from the ExecuteScalar method. </param>
        /// <returns><c>True</c> if the ExecuteScalar does not return the check value and the updating query executes successfully; <c>false</c> otherwise</returns>
        public bool RunConditionalScriptFromFile(string conditionQuery, string sqlScriptPath, string sqlScriptFile, string dbName, string checkValue)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return false;
            }

            if (RowExists(conditionQuery, dbName, checkValue))
            {
                return true;
            }

            return RunScriptFromFileWithReplace(sqlScriptPath, sqlScriptFile, dbName);
        }

        /// <summary>
        /// Takes a conditional query string, an update query string, the database to query in and a condition that has to match
        /// and runs the update query only when the condition does not match.
        /// </summary>
        /// <param name="conditionQuery">Query string that will run against the database using the ExecuteScalar method</param>
        /// <param name="sqlScriptPath">The directory where the Script is to run</param>
        /// <param name="sqlScriptFile">The script to run if the <paramref name="conditionQuery"/> fails.</param>
        /// <param name="dbName">The database that the query is run against</param>
        /// <param name="checkValue">This is the return value expected from the ExecuteScalar method. </param>
        /// <param name="path">The path to use as part of replacing the --path-- values in the SQL Script</param>
        /// <returns><c>True</c> if the ExecuteScalar does not return the check value and the updating query executes successfully; <c>false</c> otherwise</returns>
        public bool RunConditionalScriptFromFileWithPathReplace(string conditionQuery, string sqlScriptPath, string sqlScriptFile, string dbName, string checkValue, string path)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return false;
            }

            if (RowExists(conditionQuery, dbName, checkValue))
            {
                return true;
            }

            return RunScriptFromFileWithPathReplace(sqlScriptPath, sqlScriptFile, dbName, path);
        }

        /// <summary>
        /// Executes queries from a sql script
        /// </summary>
        /// <param name="sqlScriptPath">Path of file which contains sql commands</param>
        /// <param name="dbName">Database name</param>
        /// <param name="userName">SQL user name</param>
        /// <param name="userPassword">SQL user password</param>
        /// <param name="osqlPath">SQL path of osql.exe</param>
        /// <returns>True if the scripint process can be started.</returns>
        public bool RunQueryFromScript(string sqlScriptPath, string dbName, string userName, string userPassword, string osqlPath)
        {
            String osqlArguments = string.Empty;

            try
            {
                sqlScriptPath = CommonClass.RemoveWhiteSpace(sqlScriptPath);
                dbName = CommonClass.RemoveWhiteSpace(dbName);
                userName = CommonClass.RemoveWhiteSpace(userName);
                userPassword = CommonClass.RemoveWhiteSpace(userPassword);

                string[] connString = ConnectionString.Split(new char[] { ';' });
                string serverName = string.Empty;
                foreach (string keyvalue in connString)
                {
                    // Only a lowercase "server=" entry is found. A connection string that names
                    // the server in any other way makes this method return false.
                    if (keyvalue.Contains("server="))
                    {
                        string[] pair = keyvalue.Split(new char[] { '=' });
                        // An entry with a second '=' splits into more than two parts and is
                        // ignored.
                        if (pair.Length == 2)
                        {
                            serverName = pair[1];
                        }
                    }
                }

                if (serverName == string.Empty)
                {
                    GlobalLog.LogError("RunQueryFromScript was unable to find expected servername in connection string.");
                    return false;
                }

                // Argument positions are {3} user, {4} password and {2} script path, so the order
                // of the format arguments does not follow the order of the flags.
                osqlArguments = string.Format(" -S {0} -d {1} -U {3} -P {4} -i \"{2}\" -n", serverName, ValidDbName(dbName), sqlScriptPath, userName, userPassword);
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "RunQueryFromScript encountered a problem.");
            }

            // Executes script from target file name using the specified osql file using the forumulated arguments
            try
            {
                // The process is only started, not awaited. True means osql launched, not that the
                // script finished or succeeded.
                Process.Start(osqlPath, osqlArguments);
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "RunQueryFromScript encountered a problem starting process {0} {1}", osqlPath, osqlArguments);

                LastErrorString = e.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets current license key for ION application in XML format. 
        /// </summary>
        /// <returns>license key in xml format</returns>
        public string GetCurrentLicenseKey()
        {
            string commandString = "select value from [dbo].[Registry] where Name = 'SerialNumber'";
            return ExecuteScalar(commandString, "ION_Network");
        }

        /// <summary>
        /// Gets the physical and logical filename of the database
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Database physical and logical filename</returns>
        public string GetDBFilename(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            SqlCommand command = new SqlCommand("SELECT filename FROM sysdatabases WHERE name = @dbName");
            command.Parameters.AddWithValue("@dbName", dbName);
            return ExecuteScalar(command, "master");
        }

        /// <summary>
        /// Gets the logical file name of the database's data
        /// </summary>
        /// <param name="dbName">Database Name</param>
        /// <returns>The database's logical data file name FROM SQL Server</returns>
        public string GetDBLogicalDataName(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            return ExecuteScalar("SELECT FILE_NAME(1)", dbName);
        }

        /// <summary>
        /// Gets the logical file name of the database's log
        /// </summary>
        /// <param name="dbName">Database Name</param>
        /// <returns>The database's logical log file name from SQL Server</returns>
        public string GetDBLogicalLogName(string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);

            return ExecuteScalar("SELECT FILE_NAME(2)", dbName);
        }

        /// <summary>
        /// Gets the directory of the database's data file
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Directory of the database file</returns>
        public string GetDBFilePhysicalPath(string dbName)
        {
            if (DatabaseExists(dbName) == false)
            {
                // A missing database returns this message text instead of a path.
                return "Unable to locate Database: " + dbName;
            }

            dbName = CommonClass.RemoveWhiteSpace(dbName);

            SqlCommand command = new SqlCommand("SELECT filename FROM sysdatabases WHERE name = @dbName");
            command.Parameters.AddWithValue("@dbName", dbName);
            // sysdatabases.filename holds the full path of the primary data file. Only its folder
            // is returned.
            FileInfo a = new FileInfo(ExecuteScalar(command, "master"));
            return a.DirectoryName;
        }


        /// <summary>
        /// Deletes all sql jobs owned by the given SQL user.
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <returns>True if jobs were removed successfully</returns>
        public bool RemoveSQLJobsByUser(string userName)
        {
            userName = CommonClass.RemoveWhiteSpace(userName);

            LastErrorString = string.Empty;
            try
            {
                string commandString = "Select name from msdb.dbo.sysjobs Where owner_sid = SUSER_SID('@userName')";
                // SUSER_SID takes a string literal, so the name is put in with its single quotes
                // doubled.
                commandString = commandString.Replace("@userName", (userName ?? string.Empty).Replace("'", "''"));

                foreach (string jobName in executeQueryReader(commandString, "master", 0))
                {
                    // Each job is deleted separately. The result of each delete is not checked, so
                    // true means the list was read.
                    SqlCommand deleteCommand = new SqlCommand("msdb.dbo.sp_delete_job @job_name=@JobName");
                    deleteCommand.Parameters.AddWithValue("@JobName", jobName);
                    ExecuteNonQuery(deleteCommand, "master");
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "RemoveSQLJobsByUser encountered a problem when called with user {0}", userName);

                LastErrorString = e.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enables the advanced options and the OLE Automation Procedures in SQL Server.
        /// </summary>
        /// <returns>Any SQL messages or empty string if there are no messages</returns>
        public string ConfigureSAC()
        {
            LastErrorString = string.Empty;
            string returnvalue = string.Empty;

            // 'Ole Automation Procedures' is an advanced option. It can be set only after 'show
            // advanced options' is 1 and RECONFIGURE has run.
            string commandString = "sp_configure 'show advanced options', 1;";
            returnvalue = ExecuteScalar(commandString, "master");

            // Each sp_configure change is applied only by the RECONFIGURE that follows it, so the
            // pairs must stay in this order.
            commandString = "RECONFIGURE;";
            ExecuteScalar(commandString, "master");

            commandString = "sp_configure 'Ole Automation Procedures', 1;";
            returnvalue += ExecuteScalar(commandString, "master");
            
            commandString = "RECONFIGURE;";
            ExecuteScalar(commandString, "master");
            
            if (returnvalue == null)
            {
                return string.Empty;
            }
            else
            {
                return returnvalue;
            }
        }

        /// <summary>
        /// Enables the CLR Integration in SQL Server
        /// </summary>
        /// <returns>Any SQL messages or empty string if there are no messages</returns>
        public string EnableCLR()
        {
            LastErrorString = string.Empty;
            string returnvalue = string.Empty;

            string commandString = "sp_configure 'clr enabled', 1;";
            returnvalue = ExecuteScalar(commandString, "master");

            // Without RECONFIGURE, the new 'clr enabled' value is stored but not in effect.
            commandString = "RECONFIGURE;";
            ExecuteScalar(commandString, "master");
            
            if (returnvalue == null)
            {
                return string.Empty;
            }
            else
            {
                return returnvalue;
            }
        }


        /// <summary>
        /// Changes database owner
        /// </summary>
        /// <param name="userName">SQL user name</param>
        /// <param name="dbName">Database name</param>
        /// <returns>Empty string or error string</returns>
        public string ChangeDBOwner(string userName, string dbName)
        {
            dbName = CommonClass.RemoveWhiteSpace(dbName);
            userName = CommonClass.RemoveWhiteSpace(userName);

            SqlCommand command = new SqlCommand("sp_changedbowner @userName");
            command.Parameters.AddWithValue("@userName", userName);
            return ExecuteNonQuery(command, dbName);
        }

        /// <summary>
        /// Gets SQL Server edition
        /// </summary>
        /// <returns>Edition of SQL Server</returns>
        public string GetSQLEdition()
        {
            string commandString = "SELECT SERVERPROPERTY('Edition')";
            return ExecuteScalar(commandString, "master");
        }

        /// <summary>
        /// Gets SQL Server version
        /// </summary>
        /// <returns>Version of SQL Server</returns>
        public string GetSQLVersion()
        {
            string commandString = "SELECT SERVERPROPERTY('ProductVersion')";
            return ExecuteScalar(commandString, "master");
        }

        /// <summary>
        /// Gets SQL Server product level
        /// </summary>
        /// <returns>Product level of SQL Server</returns>
        public string GetSQLProdLevel()
        {
            string commandString = "SELECT SERVERPROPERTY('ProductLevel')";
            return ExecuteScalar(commandString, "master");
        }

        /// <summary>
        /// Checks results of the query for specific return value.
        /// </summary>
        /// <param name="queryString">Query</param>
        /// <param name="dbName">Database name</param>
        /// <param name="retValue">Return value</param>
        /// <returns>If return value is retValue then returns true else false</returns>
        public bool RowExists(string queryString, string dbName, string retValue)
        {
            // Both sides are compared as exact strings. An empty result from a swallowed SQL error
            // counts as a mismatch.
            string strRetVal = ExecuteScalar(queryString, dbName);
            if (strRetVal == retValue)
                return true;
            else
            {
                GlobalLog.LogError("RowExists did not get expected result of {0} from  {1}, recieved {2} instead.", retValue, queryString, strRetVal);
                return false;
            }
        }

        /// <summary>
        /// Executes query when the current schema version is less than the given version.
        /// </summary>
        /// <param name="query">Sql command</param>
        /// <param name="dbName">Database name</param>
        /// <param name="resolvedInVersion">Schema version</param>
        /// <returns>Result of query</returns>
        public bool ExecuteQueryWhenSchemaVersionLessThan(string query, string dbName, string resolvedInVersion)
        {
            // The version is parsed with the invariant culture, so "12.5" is read with a '.'
            // decimal point whatever the machine's locale.
            double dbSchemaVersion = System.Convert.ToDouble(resolvedInVersion, System.Globalization.CultureInfo.InvariantCulture);

            if (IsCurrentVersionLessThanExpected(dbName, dbSchemaVersion))
            {
                return RunQuery(query, dbName);
            }
            else
            {
                // When the database is already at or above the version, nothing runs and the step
                // counts as successful.
                return true;
            }
        }

        /// <summary>
        /// Executes script when the current schema version is less than the given version.
        /// </summary>
        /// <param name="sqlScriptPath">Path of file which contains sql commands</param>
        /// <param name="sqlScriptFile">Path of file which contains sql commands</param>
        /// <param name="dbName">Database name</param>
        /// <param name="resolvedInVersion">Schema version</param>
        /// <returns>Result of script</returns>
        public bool ExecuteScriptWhenSchemaVersionLessThan(string sqlScriptPath, string sqlScriptFile, string dbName, string resolvedInVersion)
        {
            double dbSchemaVersion = System.Convert.ToDouble(resolvedInVersion, System.Globalization.CultureInfo.InvariantCulture);

            if (IsCurrentVersionLessThanExpected(dbName, dbSchemaVersion))
            {
                return RunScriptFromFileWithReplace(sqlScriptPath, sqlScriptFile, dbName);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Gets true when current schema version is less than expected version
        /// </summary>
        /// <param name="dbName">Data base name</param>
        /// <param name="resolvedInDatabaseSchemaVersion">Expected schema version</param>
        /// <returns>True if current schema version is less than expected schema version</returns>
        public bool IsCurrentVersionLessThanExpected(string dbName, double resolvedInDatabaseSchemaVersion)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return false;
            }

            // GetDatabaseSchemaVersion throws when the version cannot be read. That exception is
            // not caught here and reaches the caller.
            double dbSchemaVersion = GetDatabaseSchemaVersion(dbName);
            if (dbSchemaVersion == resolvedInDatabaseSchemaVersion)
            {
                return false;
            }

            if (dbSchemaVersion < resolvedInDatabaseSchemaVersion)
            {
                return true;
            }

            return false;
        }

        public double GetDatabaseSchemaVersion(string dbName)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                throw new ArgumentNullException("ConnectionString");
            }

            double dbSchemaVersion;
            // The version is read from the database's Registry table under the name 'Revision'.
            if (Double.TryParse(ExecuteScalar(LEGACY_GET_SCHEMA_VERSION_QUERY, dbName), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out dbSchemaVersion) == false)
            {
                GlobalLog.LogError("GetDatabaseSchemaVersion could not retrieve database schema version for {0} database", dbName);
                // An unreadable version throws InvalidCastException rather than returning a
                // default, so upgrade steps never run on a guess.
                throw new InvalidCastException(string.Format("Could not retrieve database schema version for {0} database", dbName));
            }

            return dbSchemaVersion;
        }



        /// <summary>
        /// Query the DB to see the database schema version matches the expected.
        /// </summary>
        /// <param name="dbName">Name of the database</param>
        /// <param name="expectedValue">Expected value of database schema</param>
        /// <returns>True if database schema version matches expected</returns>
        public bool VerifyDatabaseSchemaVersion(string dbName, string expectedValue)
        {
            if (string.IsNullOrEmpty(dbName) || string.IsNullOrEmpty(expectedValue))
            {
                GlobalLog.LogError("VerifyDatabaseSchemaVersion was passed an empty paramater.");
                return false;
            }

            if (string.IsNullOrEmpty(ConnectionString))
            {
                GlobalLog.LogError("VerifyDatabaseSchemaVersion was called with out setting a connection string.");
                throw new ArgumentNullException("ConnectionString");
            }

            double dbSchemaVersion = GetDatabaseSchemaVersion(dbName);
            double expectedVersion = System.Convert.ToDouble(expectedValue, System.Globalization.CultureInfo.InvariantCulture);

            // The versions are compared as doubles, so "12.50" and "12.5" count as equal.
            if (dbSchemaVersion == expectedVersion)
            {
                return true;
            }

            GlobalLog.LogError("VerifyDatabaseSchemaVersion schema version for {0} is {1} which does not match expected value of {2}", dbName, dbSchemaVersion, expectedVersion);
            return false;
        }

        /// <summary>
        /// Gets the used space of data and log files of a database.
        /// IMPORTANT: SQL SERVER MINIMIZES JUNK SO THIS MIGHT NOT BE MINIMAL.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Size of db files without junk</returns>
        public int GetBackupSpaceEstimate(string dbName)
        {
            if (string.IsNullOrEmpty(dbName))
            {
                GlobalLog.LogError("GetBackupSpaceEstimate was passed an empty paramater.");
                return -1;
            }

            if (string.IsNullOrEmpty(ConnectionString))
            {
                GlobalLog.LogError("GetBackupSpaceEstimate was called with out setting a connection string.");
                return -1;
            }

            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            int dbSize = -1;
            try
            {
                sqlConnection.Open();
                sqlConnection.ChangeDatabase(dbName);

                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandText = "EXEC sp_spaceused";

                SqlDataReader executionReader = sqlCommand.ExecuteReader();
                // sp_spaceused returns two result sets. The first column of the second one is the
                // reserved size, such as "20480 KB".
                executionReader.NextResult();
                executionReader.Read();
                // The " KB" text is removed before parsing. For example, "20480 KB" becomes 20480
                // / 1000 = 20.
                dbSize = Convert.ToInt32(executionReader.GetString(0).Replace("KB", string.Empty).Trim()) / 1000;
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "GetBackupSpaceEstimate encountered a problem.");
            }
            finally
            {
                sqlConnection.Close();
            }

            return dbSize;
        }

        /// <summary>
        /// Gets the size of files used by a database without junk. 
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Size of db files without junk</returns>
        public string GetBackupSpaceEstimateAsString(string dbName)
        {
            // This returns -1 as "-1" when no connection string is set, and also when the query
            // fails.
            return GetDatabaseSize(dbName).ToString();
        }

        /// <summary>
        /// Gets the size of database(s)
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <returns>Size of database(s)</returns>
        public int GetDatabaseSize(string dbName)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return -1;
            }

            // sysfiles sizes are in 8 KB pages, so 12800 pages * 8 / 1024 = 100 MB. Integer
            // division drops any fraction of a MB.
            return this.executeIntQuery("select (sum(size)) * 8 / 1024 from sysfiles", dbName);
        }

        /// <summary>
        /// Adds software record, computer record and assigns computers to ION_Registry database.
        /// </summary>
        /// <param name="setupType">Setup Type(server or client)</param>
        /// <returns>True if software nodes are added successfully</returns>
        public bool AddSoftwareNodes(string setupType)
        {
            if (string.IsNullOrEmpty(setupType))
            {
                GlobalLog.LogError("AddSoftwareNodes was called with an empty paramater.");
                return false;
            }

            return IONPropertiesApplication.PropertiesHandler.AddSoftwareNodes(ConnectionString, setupType);
        }

        /// <summary>
        /// Installs the current computer in ION system
        /// </summary>
        /// <param name="setupType">Setup Type(server or client)</param>
        /// <returns>True if computer is installed successfully</returns>
        public bool InstallComputer(string setupType)
        {
            if (string.IsNullOrEmpty(setupType))
            {
                GlobalLog.LogError("InstallComputer was called with an empty paramater.");
                return false;
            }

            if (string.IsNullOrEmpty(ConnectionString))
            {
                // The product-info connection string is used only when none has been set. It then
                // stays set for later calls.
                ConnectionString = new IONBusinessConfig().GetProductInfoConnectionString();
            }

            return IONPropertiesApplication.PropertiesHandler.InstallComputer(ConnectionString, setupType);
        }

        /// <summary>
        /// Updates Scheduler settings to support ION client install
        /// </summary>
        /// <param name="setupType">Setup Type(server or client)</param>
        /// <returns>True if update succeeded</returns>
        public bool UpdateScheduler(string setupType)
        {
            if (string.IsNullOrEmpty(setupType))
            {
                GlobalLog.LogError("UpdateScheduler was called with an empty paramater.");
                return false;
            }

            return IONPropertiesApplication.PropertiesHandler.UpdateScheduler(ConnectionString, setupType);
        }

        /// <summary>
        /// Checks database existance, attaches if db does not exist and runs process to execute queries.
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <param name="connectionString">DB connection string</param>
        /// <param name="filePath">File path</param>
        /// <param name="mdffileName">Mdf file name</param>
        /// <param name="ldffileName">Ldf file name</param>
        /// <param name="cmd">Process file name</param>
        /// <param name="args">Process argument · pass the arguments to the process</param>
        /// <param name="version">Database version</param>
        /// <returns>True if queries are executed successfully</returns>
        public bool CreateOrAttachDatabase(string dbName, string connectionString, string filePath, string mdffileName, string ldffileName, string cmd, String args, string version)
        {
            this.SetConnectionString(connectionString);
            try
            {
                WinUtilities helper = new WinUtilities();
                string value = string.Empty;

                // database files exist but database in not attached
                if (helper.FileExists(filePath, mdffileName) && this.DatabaseExists(dbName) == false)
                {
                    value = this.AttachDatabaseWithName(dbName, connectionString, filePath, filePath, mdffileName, ldffileName);
                }

                // execute database commands
                foreach (string dbVersion in version.Split(new char[] { '|' }))
                {
                    // A non-numeric entry throws FormatException, which makes the method return
                    // false.
                    value += helper.RunSqlTool(cmd, args, System.Convert.ToInt32(dbVersion));
                    if (value != string.Empty)
                    {
                        break;
                    }
                }
                
                if (!string.IsNullOrWhiteSpace(value))
                {
                    GlobalLog.LogError("CreateOrAttachDatabase recived an unexpected result: {0}", value);
                    return false;
                }
            }
            catch (Exception e)
            {
                GlobalLog.LogError(e, "CreateOrAttachDatabase encountered a problem.");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the database is local or clustered and on the local machine.
        /// </summary>
        /// <param name="machineName">Current machine name</param>
        /// <returns>True if database is local or clustered</returns>
        public bool IsDatabaseLocalOrClustered(string machineName)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                GlobalLog.LogError("IsDatabaseLocalOrClustered was called with out setting a connection string.");
                return false;
            }

            // Determine if server instance is clustered - requires SQL Server 2005
            // At this point there is no support for SQL Server 2000 when running 64-bit windows OS 
            if (executeIntQuery(@"SELECT SERVERPROPERTY('IsClustered')", "master") == 1)
            {
                return true;
            }

            // Check that the server is local
            WinUtilities helper = new WinUtilities();
            return helper.IsLocal(machineName);
        }

        /// <summary>
        /// Checks for enough space on available drives to support a database restore
        /// </summary>
        /// <param name="configFolderSize">Configuration folder size</param>
        /// <param name="applicationPath">Application path</param>
        /// <param name="dbsAndSize">Database and size</param>
        /// <param name="dbGrowthPercent">Database growth percent</param>
        /// <param name="addGrowthPercent">Is add growth percent</param>
        /// <param name="bufferSpace">MB's to be reserved (This is important for Scheduler)</param>
        /// <returns>True if every drive has enough free space</returns>
        public bool IsDriveSpaceAvailableOnRestore(string configFolderSize, string applicationPath, string dbsAndSize, string dbGrowthPercent, string addGrowthPercent, string bufferSpace = "1024")
        {
            try
            {
                // diskItems is an instance field, rebuilt on every call. AddDisk reads it, so it
                // must be assigned before the first AddDisk.
                diskItems = new List<DiskItem>();

                // Configurable settings
                long configDirRequiredStorage = 0;
                long bufferSpaceMb = 0;
                double percentFactor = 0;

                if (!string.IsNullOrWhiteSpace(dbGrowthPercent))
                {
                    // An empty or unparsable growth value leaves the factor at 0, which adds no
                    // growth even when addGrowthPercent is "true".
                    double.TryParse(dbGrowthPercent, out percentFactor);
                }

                bool growthPercentApplicable = false;
                // This compares against "true" without regard to case. Any other text, including
                // "1" or "yes", leaves growth off. A null value throws and yields false.
                if (addGrowthPercent.ToLowerInvariant() == true.ToString().ToLowerInvariant())
                {
                    growthPercentApplicable = true;
                }

                // An unparsable bufferSpace leaves the reserve at 0 MB rather than the 1024 MB
                // default.
                long.TryParse(bufferSpace, out bufferSpaceMb);

                // If we have passed in database names and their sizes...
                if (!string.IsNullOrWhiteSpace(dbsAndSize))
                {
                    dbObjects = new List<DBObject>();
                    
                    // Step 1. Bundle the databases and their size together, adding the percent adder where appropriate
                    // This will give us our databse size in DB Name/Size pairs
                    foreach (string dbObject in dbsAndSize.Split(new char[] { '|' }))
                    {
                        if (!string.IsNullOrWhiteSpace(dbObject))
                        {
                            // Each entry must hold "name;sizeInMb". An entry without a ';' throws
                            // IndexOutOfRangeException, which the outer catch turns into false. A
                            // size that does not parse is left at 0.
                            string[] dbObjectStuff = dbObject.Split(new char[] { ';' });
                            string dbObjectDbName = dbObjectStuff[0];
                            long dbObjectDbSize;
                            long.TryParse(dbObjectStuff[1], out dbObjectDbSize);

                            DBObject dbObjectItem = new DBObject();
                            if (growthPercentApplicable)
                            {
                                dbObjectItem.DatabaseName = dbObjectDbName;
                                // percentFactor is a fraction, not a whole percent. A size of 1000
                                // MB with a factor of 0.2 becomes Round(200) + 1000 = 1200 MB,
                                // while a factor of 20 would give 21000 MB.
                                dbObjectItem.DatabaseSize = Convert.ToInt64(Math.Round(dbObjectDbSize * percentFactor) + dbObjectDbSize); // Now round to a whole number - we lose fractions of a MB here.
                            }
                            else
                            {
                                dbObjectItem.DatabaseName = dbObjectDbName;
                                dbObjectItem.DatabaseSize = dbObjectDbSize;
                            }

                            dbObjects.Add(dbObjectItem);
                        }
                    }

                    // Step 2. Add the disks - this will build our DiskItem list which has the drive name and the total amount required by the action.
                    // We then later need to add to this, getting the available drive space from the OS.
                    if (dbObjects.Count > 0)
                    {
                        foreach (DBObject dbObjectItem in dbObjects)
                        {
                            // The first three characters of the data file's folder are taken as
                            // the drive root, so "D:\Data\SQL" counts against "D:\".
                            AddDisk(GetDBFilePhysicalPath(dbObjectItem.DatabaseName).Substring(0, 3), dbObjectItem.DatabaseSize);
                        }
                    }
                }

                // if we have passed in a single configuration dir...
                if (!string.IsNullOrWhiteSpace(applicationPath))
                {
                    // First, get the size if the configuration dir...
                    if (!string.IsNullOrWhiteSpace(configFolderSize))
                    {
                        long.TryParse(configFolderSize, out configDirRequiredStorage);
                    }

                    // At this point we have all the info we need to add the disk to our disks array
                    AddDisk(applicationPath.Substring(0, 3), configDirRequiredStorage);
                }

                // Ok, at this point we are done with the majority of calculations. Before we move onto gathering disk free space do our buffer calculations.
                // We need to add the buffer space to each disk.
                foreach (DiskItem diskItem in diskItems)
                {
                    // The buffer is split evenly across the drives, with integer division. For
                    // example, 1024 MB over two drives adds 512 to each, and over three drives
                    // adds 341 to each, which totals 1023. With no drives the loop body never
                    // runs, so the count is never used as a divisor of zero.
                    diskItem.SpaceRequired = diskItem.SpaceRequired + (bufferSpaceMb / diskItems.Count);
                }

                // So at this point we have our disks array populated with SpaceRequired. 
                // Now we determine if we have enough space. Error messaging aside, this is the important step.
                string errorMessage = string.Empty;
                bool problemFound = false;
                foreach (DiskItem diskItem in diskItems)
                {
                    // Every drive is checked before returning, so the log lists all short drives
                    // at once rather than stopping at the first.
                    if (diskItem.SpaceRequired > diskItem.SpaceAvailable)
                    {
                        errorMessage = errorMessage + "Drive [" + diskItem.DriveName + "] requires " + diskItem.SpaceRequired + " MB but available space is " + diskItem.SpaceAvailable + " MB" + "\n";
                        problemFound = true;
                    }
                }

                if (problemFound)
                {
                    GlobalLog.LogError(errorMessage);
                    return false;
                }
            }
            catch (Exception exception)
            {
                GlobalLog.LogError(exception, "IsDriveSpaceAvailableOnRestore encountered a problem.");
                return false;
            }

            // This runs only on success, so the summary is logged for the drives that passed.
            foreach (DiskItem diskItem in diskItems)
            {
                GlobalLog.Log(GlobalLog.LogLevel.Info, "Disk: [{0}] requires {1} MB of space. {2} MB is available.", diskItem.DriveName, diskItem.SpaceRequired, diskItem.SpaceAvailable);    
            }

            return true;
        }

        private void AddDisk(string drive, long spaceRequired)
        {
            // This method creates a new Disk object and adds it to our disks array, so we can run our disk space calculations.
            // If the object already exists, we change the space required on the object already existing.

            WinUtilities helper = new WinUtilities();

            foreach (DiskItem disk in diskItems)
            {
                // Drives are matched on their first three characters regardless of case, so "c:\"
                // and "C:\Program Files" add into the same entry.
                if (disk.DriveName.ToUpperInvariant() == drive.Substring(0, 3).ToUpperInvariant())
                {
                    disk.SpaceRequired = disk.SpaceRequired + spaceRequired;
                    return;
                }
            }

            DiskItem item = new DiskItem();
            // Both the stored name and the match key use only the first three characters, so drive
            // must be at least three characters long or Substring throws.
            item.DriveName = drive.Substring(0, 3).ToUpperInvariant();
            // Free space is read from the OS only when a drive is first seen. Later additions to
            // the same drive add to SpaceRequired without querying it again.
            item.SpaceAvailable = helper.GetFreeSpaceinMb(drive);
            item.SpaceRequired = spaceRequired;

            diskItems.Add(item);
        }

        /// <summary>
        /// Updates an ION user's password in the database
        /// </summary>
        /// <param name="userName">the user's username</param>
        /// <param name="unencryptedPassword">the user's password</param>
        /// <returns>True if the password was updated</returns>
        public bool UpdateUserAccountPassword(string userName, string unencryptedPassword)
        {
            if (string.IsNullOrWhiteSpace(unencryptedPassword) || string.IsNullOrWhiteSpace(userName))
            {
                GlobalLog.LogError("UpdateUserAccountPassword was passed an empty paramater.");
                return false;
            }

            try
            {
                // An empty encrypted value stops the update, so a password is never written as
                // blank.
                string encryptedPassword = new IONBusinessConfig().GetEncryptedPassword(unencryptedPassword);

                if (string.IsNullOrWhiteSpace(encryptedPassword))
                {
                    return false;
                }

                // Terminate any single quotes.
                return this.RunQuery(string.Format("UPDATE Users Set Password=N'{0}' WHERE Username=N'{1}'", encryptedPassword.Replace("'", "''"), userName.Replace("'", "''")), "ION_Network");
            }
            catch (Exception exception)
            {
                GlobalLog.LogError(exception, "UpdateUserAccountPassword encountered a problem.");
                return false;
            }
        }

        /// <summary>
        /// This method checks the SQL query string against the DB to ensure the logical filenames for the database files are correct. This helps prevents a failure to restore databases on a second installer execution.
        /// </summary>
        /// <param name="expectedMDFName">Should be the expected logical name of the DB MDF used on this machine. *_Data.*</param>
        /// <param name="expectedLDFName">Should be the expected logical name of the DB LDF used on this machine. *_Log.*</param>
        /// <param name="dbName">The name of the DB to be queried. Primarily used for utility SI.</param>
        /// <returns>True if the query executes properly</returns>
        public bool VerifyAndFixDatabaseLogicalFileNames(string expectedMDFName, string expectedLDFName, string dbName)
        {
            string connectionString = new IONBusinessConfig().GetProductInfoConnectionString();

            // The new instance shares the static connection string, so this call also replaces the
            // connection string used by this instance and every other instance afterwards.
            ConfigureSQL cfgSql = new ConfigureSQL();
            cfgSql.SetConnectionString(connectionString);

            // The placeholders are {0} for the expected data name, {1} for the database and {2}
            // for the expected log name. Each value is escaped for the N'...' literals in the
            // script.
            string finalQuery = string.Format(LogicalFileNameFixQuery, EscapeLiteral(expectedMDFName), EscapeLiteral(dbName), EscapeLiteral(expectedLDFName));

            // FILE_NAME(1) and FILE_NAME(2) refer to the current database, so the script must run
            // in dbName, which is where RunQuery switches before executing.
            return cfgSql.RunQuery(finalQuery, dbName);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Database data object - used for DB space calculations
        /// </summary>
        class DBObject
        {
            public String DatabaseName { get; set; }
            public long DatabaseSize { get; set;  }
        }

        /// <summary>
        /// Disk data object - used for Disk space calculations
        /// </summary>
        class DiskItem
        {
            public String DriveName   { get; set; }
            public long SpaceAvailable { get; set; }
            public long SpaceRequired  { get; set; }
        }

        /// <summary>
        /// This method sets the passed value as the associated key held in the configuration file
        /// </summary>
        /// <param name="key">AppSetting key to be set</param>
        /// <param name="value">Value to associate with the key</param>
        /// <param name="filePath">Path to the configuration file</param>
        /// <param name="fileName">Name of the configuration file</param>
        private void SetConfigFileValue(string key, string value, string filePath, string fileName)
        {
            System.Configuration.ExeConfigurationFileMap tempMap = new System.Configuration.ExeConfigurationFileMap();
            tempMap.ExeConfigFilename = Path.Combine(filePath, fileName);
            System.Configuration.Configuration tempConfig = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(tempMap, System.Configuration.ConfigurationUserLevel.None);
            // The key must already exist in appSettings, or Settings[key] is null and this line
            // throws. That exception reaches the caller of SetDSDSignature.
            tempConfig.AppSettings.Settings[key].Value = value;
            tempConfig.Save();
        }
        #endregion
    }
}
