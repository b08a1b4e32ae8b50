using Framework.Interfaces.Security;

namespace ValreNex.Security.UserManager.Data.Contracts
{
    /// <summary>
    /// Access levels as IUserData.FindUserAccessLevel returns them (the AccessLevel numbers).
    /// </summary>
    public static class AuthorizationLevel
    {
        /// <summary>
        /// Supervisor access to the network (AccessLevel.Supervisor).
        /// </summary>
        public const int SupervisorNetwork = (int)AccessLevel.Supervisor;
    }
}
