using System.Security;

namespace Framework.Interfaces.Security
{
    /// <summary>
    /// Provides authentication and authorization services.
    /// </summary>
    public interface ISecurityClient
    {
        /// <summary>
        /// Checks whether a user credentials are accepted by the security infrastructure.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// The canonical name of the user if authentication is successful.
        /// </returns>
        string AuthenticateUser(string userName, SecureString password);

        /// <summary>
        /// Gets the authorization for the given user.
        /// </summary>
        /// <param name="canonicalUserName">Name of the canonical user.</param>
        /// <returns>
        /// Returns the user authorization.
        /// </returns>
        UserAuthorization GetUserAuthorization(string canonicalUserName);
    }
}
