using System.Runtime.InteropServices;
using System.Data;
using Framework.Interfaces.Security;

namespace ValreNex.Security.UserManager.Data
{
    /// <summary>
    /// A dual interface serves both COM and .NET callers. Changing the Guid or the member order
    /// breaks compiled COM clients.
    /// </summary>
    [Guid("119115f1-7539-4cd2-9702-bd8163f6864c")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IUserData
    {
        #region Schema Properties
        /// <summary>
        /// Each schema table is named as in UserDataSchema. Load returns all four together in one
        /// DataSet with relations between them.
        /// </summary>
        System.Data.DataTable Users
        {
            get;
        }

        System.Data.DataTable UsersGroups
        {
            get;
        }

        /// <summary>
        /// Membership map of trustees to parent groups; each pair appears once.
        /// </summary>
        System.Data.DataTable UsersGroupsMembership
        {
            get;
        }

		/// <summary>
		/// Roles are the parent side of each user's RoleID.
		/// </summary>
		System.Data.DataTable Roles
		{
			get;
		}
        #endregion

        #region Methods

        /// <summary>
        /// Loads the user database.
        /// </summary>
        /// <returns>The user database.</returns>
        System.Data.DataSet Load();

		/// <summary>
		/// Saves the user database.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <returns>The user database (with changes merged).</returns>
		System.Data.DataSet Save(System.Data.DataSet relationship);

		/// <summary>
		/// Adds a new user.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="password">The password.</param>
		/// <param name="role">The role (0: none, 1: observer, 2: operator, 3: administrator).</param>
		void AddUser(string username, string password, int role);

        /// <summary>
        /// Determines whether username exists.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <returns>
        /// True/false.
        /// </returns>
        bool IsExistingUser(string username);

        /// <summary>
        /// Gets the canonical user identifier using authentication if authentication is successful.  Return null if authentication is unsuccessful.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="passwordEntered">The password entered to verify.</param>
        /// <returns>A canonical user identifier or null if authenication was unsuccessful</returns>
        string GetCanonicalUserIdentifierUsingAuthentication(string username, string passwordEntered);

        /// <summary>
        /// Gets the user access level from full canonical name.
        /// </summary>
        /// <param name="canonicalUserName">Full canonical username.</param>
        /// <returns>
        /// The access level.
        /// </returns>
        int FindUserAccessLevel(string canonicalUserName);

		/// <summary>
		/// Finds the user password based on the username passed in.
		/// </summary>
		/// <param name="username">User name.</param>
		/// <returns>The current (encrypted) password in the database.</returns>
		string FindUserPassword(string username);

        /// <summary>
        /// Finds the user's GUID based on the user identity.
        /// </summary>
        /// <param name="userIdentity">The user identity.</param>
        /// <returns>The user id.</returns>
        string FindUserId(UserIdentity userIdentity);

		/// <summary>
		/// Gets the default system account guid.
		/// </summary>
		/// <returns>System account.</returns>
		string GetSystemAccountUserId();

		/// <summary>
		/// Adds a user to a users group.
		/// </summary>
		/// <param name="ds">The user database.</param>
		/// <param name="trusteeID">The trustee id.</param>
		/// <param name="parentGroupID">The parent group id.</param>
		/// <returns>The user database.</returns>
		System.Data.DataSet AddUserToUsersGroup(System.Data.DataSet ds, string trusteeID, string parentGroupID);

        /// <summary>
        /// Gets the canonical user identifier using authentication if authentication is successful.  Return null if authentication is unsuccessful.
        /// Last, so that the member order COM clients know stays as it was.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="passwordEntered">The password entered to verify.</param>
        /// <returns>A canonical user identifier or null if authenication was unsuccessful</returns>
        string GetCanonicalUserIdentifierUsingAuthentication(string username, System.Security.SecureString passwordEntered);

        #endregion
    }
}
