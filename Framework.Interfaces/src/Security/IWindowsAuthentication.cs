using System;
using System.Collections.ObjectModel;
using System.Security;

namespace Framework.Interfaces.Security
{
    /// <summary>
    /// Owners of an instance must dispose it, since the interface extends IDisposable. Passwords
    /// arrive only as SecureString, not as plain strings. There are five read-only group-name
    /// lists, one each for the AccessLevel members Observer, User, Controller, Operator and
    /// Supervisor; None has no list. A user identity can be made from credentials, a user name or a
    /// user id, and only the credential form checks the password.
    /// </summary>
    public interface IWindowsAuthentication : IDisposable
    {
        /// <summary>
        /// Validate that user credentials exist on machine
        /// </summary>
        bool ValidateCredentials(string userName, SecureString password);

        /// <summary>
        /// Authenticates login credentials and creates an encrypted user identity token
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="password">User password</param>
        /// <returns><see cref="UserIdentity"/>.</returns>
        UserIdentity GetUserIdentityUsingAuthentication(string userName, SecureString password);

        /// <summary>
        /// Create an encrypted user identity token
        /// </summary>
        /// <param name="userName">User name</param>
        /// <returns><see cref="UserIdentity"/>.</returns>
        UserIdentity GetUserIdentity(string userName);

        /// <summary>
        /// Create an encrypted user identity token
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns><see cref="UserIdentity"/>.</returns>
        UserIdentity GetUserIdentityByUserId(string userId);

        /// <summary>
        /// Returns name of all the groups the user exists in.
        /// </summary>
        /// <param name="userName">The username.</param>
        /// <returns>Collection of group names with the user as a member.</returns>
        string[] GetGroupsUserIsMemberOf(string userName);

        /// <summary>
        /// Gets the name of the security authentication method used for user login.
        /// </summary>
        /// <remarks>
        /// This can be used by secondary providers for security queries or insertion of information.
        /// </remarks>
        string AuthenticationType { get; }

        /// <summary>
        /// Gets the name of the security authentication provider like Windows Authentication , CAS etc. used for user login.
        /// </summary>
        string AuthenticationProvider { get; }

        /// <summary>
        /// CYMEVIA Supervisor access level group names
        /// </summary>
        ReadOnlyCollection<string> CymeviaSupervisorAccessLevelGroupNames { get; }

        /// <summary>
        /// CYMEVIA Operator access level group names
        /// </summary>
        ReadOnlyCollection<string> CymeviaOperatorAccessLevelGroupNames { get; }

        /// <summary>
        /// CYMEVIA Controller access level group names
        /// </summary>
        ReadOnlyCollection<string> CymeviaControllerAccessLevelGroupNames { get; }

        /// <summary>
        /// CYMEVIA User access level group names
        /// </summary>
        ReadOnlyCollection<string> CymeviaUserAccessLevelGroupNames { get; }

        /// <summary>
        /// CYMEVIA Observer access level group names
        /// </summary>
        ReadOnlyCollection<string> CymeviaObserverAccessLevelGroupNames { get; }
    }
}
