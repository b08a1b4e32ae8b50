namespace Framework.Interfaces.DataSourceDrivers
{
    /// <summary>
    /// Privilege of a user at a data source. Role names are compared with the member names
    /// (UserAuthorizationExtensions.IsAdministrator), so the names must not change.
    /// </summary>
    public enum DataSourceUserPrivilege
    {
        None,
        ReadOnlyUser,
        ReadWriteUser,
        PowerUser,
        Administrator
    } // enum DataSourceUserPrivilege
} // namespace Framework.Interfaces.DataSourceDrivers
