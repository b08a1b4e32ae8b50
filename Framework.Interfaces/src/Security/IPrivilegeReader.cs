using System.Collections.Generic;

namespace Framework.Interfaces.Security
{
    /// <summary>
    /// Maps the role names assigned to a user onto privilege names, both as plain string
    /// collections.
    /// </summary>
    public interface IPrivilegeReader
    {
        /// <summary>
        /// Gets the set of privileges for the given collection of user roles.
        /// </summary>
        /// <param name="userRoles">The user roles that are assigned to a user.</param>
        /// <returns>
        /// Returns the privileges granted to the given user roles.
        /// </returns>
        ICollection<string> GetPrivileges( ICollection<string> userRoles );
    } // interface IPrivilegeReader
} // namespace Framework.Interfaces.Security
