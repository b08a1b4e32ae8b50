namespace Framework.Interfaces.Security
{
    /// <summary>
    /// Application security access levels.  Defines the levels that <see cref="UserAuthorization"/> will
    /// provide.  These levels are intended to normalize the
    /// application code instead of relying on explicit group names.
    /// </summary>
    public enum AccessLevel
    {
        /// <summary>
        /// Values are implicit, None = 0 up to Supervisor = 5; reordering members changes their
        /// numbers.
        /// </summary>
        None,
        Observer,
        User,
        Controller,
        Operator,
        Supervisor
    } // AccessLevel
} // end of namespace Framework.Interfaces.Security
