using System.Linq;

namespace Framework.Interfaces.Security
{
    /// <summary>
    /// Extension methods for checking a <see cref="UserAuthorization"/>.
    /// </summary>
    public static class UserAuthorizationExtensions
    {
        /// <summary>
        /// Checks to see if the user authorization shows the user has administrator access and the recced roles
        /// </summary>
        /// <param name="authorization">The authorization.</param>
        /// <returns>True if the user authorization shows the user is a collection administrator; False otherwise.</returns>
        public static bool IsAdministrator(this UserAuthorization authorization)
        {
            // A null authorization gives false rather than throwing; of these methods only
            // GetDisplayName throws for it.
            if (authorization == null || authorization.Roles == null)
            {
                return false;
            }
            // The role must equal the privilege enum name spelled exactly, case included.
            return authorization.Roles.Contains(Framework.Interfaces.DataSourceDrivers.DataSourceUserPrivilege.Administrator.ToString());
        }

        /// <summary>
        /// Checks to see if the user authorization has the given privilege.
        /// </summary>
        /// <param name="authorization">The user authorization to check.</param>
        /// <param name="privilege">The privilege to check.</param>
        /// <returns></returns>
        public static bool HasPrivilege(this UserAuthorization authorization, string privilege)
        {
            if (authorization == null || authorization.Privileges == null)
            {
                return false;
            }
            return authorization.Privileges.Contains(privilege);
        }

        /// <summary>
        /// Checks to see if the user authorization has any of the given roles.
        /// </summary>
        /// <param name="authorization">The user authorization to check.</param>
        /// <param name="roles">The roles to check.</param>
        /// <returns></returns>
        public static bool HasRole(this UserAuthorization authorization, params string[] roles)
        {
            if (authorization == null || authorization.Roles == null || roles == null || roles.Length == 0)
            {
                return false;
            }
            // True when any listed role is held; an empty or null list always gives false.
            // Matching uses default, case-sensitive string equality.
            return roles.Intersect(authorization.Roles).Any();
        }

        /// <summary>
        /// Gets the display name for the user authorization.
        /// </summary>
        /// <param name="authorization">The user authorization to check.</param>
        /// <returns></returns>
        public static string GetDisplayName(this UserAuthorization authorization)
        {
            if (authorization == null)
            {
                throw new System.ArgumentNullException("authorization");
            }
            // Prefers the plain user name and falls back to the canonical name, which is empty
            // when the identity is incomplete.
            if (!string.IsNullOrWhiteSpace(authorization.UserIdentity.UserName))
            {
                return authorization.UserIdentity.UserName;
            }
            return authorization.UserIdentity.CanonicalUserName;
        }

        /// <summary>
        /// Checks validity
        /// </summary>
        public static bool IsValid(this UserAuthorization authorization)
        {
            // Needs type, provider and user name all non-blank, since CanonicalUserName is empty
            // otherwise. UserId and IsAuthenticated are not checked.
            return authorization != null && authorization.UserIdentity != null &&
                !string.IsNullOrEmpty(authorization.UserIdentity.CanonicalUserName) && authorization.Roles != null && authorization.Privileges != null;
        }
    }
}
