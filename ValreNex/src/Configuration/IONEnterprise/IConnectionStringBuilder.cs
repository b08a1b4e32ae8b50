/*
 * Contract that resolves an alias to a connection string and a database timeout, and checks
 * whether the alias exists.
 */
namespace ValreNex.Configuration.IONEnterprise
{
    public interface IConnectionStringBuilder
    {
        string BuildConnectionString(string alias);
        long GetDatabaseTimeout(string alias);
        bool ConnectionStringExists(string alias);
    }
}
