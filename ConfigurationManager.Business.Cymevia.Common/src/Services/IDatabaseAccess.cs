/*
 * Contract for database operations, registered in DependencyManager and created in its child
 * AppDomain. Most members take a database name, such as one of the DatabaseName constants.
 * GetDatabaseSize and GetBackupSpaceEstimate return long values, and the backup estimate is
 * documented in bytes.
 */
namespace ConfigurationManager.Business.Cymevia.Common.Services
{
    public interface IDatabaseAccess : ICymeviaService
    {
        #region Methods

        string GetDatabaseName(string databaseName);

        string GetConnectionString(string databaseName, bool useIntegratedSecurity);

        /// <summary>
        /// Unlike the other members, this takes no database name.
        /// </summary>
        void SetConnectionString(string connectionString);

        string GetDatabaseInstanceName(string databaseName);

        void UpgradeDatabase(string databaseName);

        string ExecuteNonQuery(string query, string databaseName);

        bool RunQuery(string sqlQuery, string databaseName);
        string[] GetLocalServerList();
        string GetSqlEdition();
        string GetSqlProdLevel();
        string GetSqlVersion();
        long GetDatabaseSize(string databaseName);

        /// <summary>
        /// Returns the space needed to backup the database in bytes.
        /// </summary>
        long GetBackupSpaceEstimate(string databaseName);
        #endregion Methods
    }
}
