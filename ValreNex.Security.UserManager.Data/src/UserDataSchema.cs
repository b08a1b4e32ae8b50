/*
 * Names shared by IoneUserData for the DataSet, its tables, relations and columns. The column
 * names must match what the stored procedures return, because Fill creates the columns from each
 * result set and the code indexes rows by these strings.
 */
namespace ValreNex.Security.UserManager.Data
{
    public static class UserDataSchema
    {
        public const string c_user_data = "IoneUserData";

        /// <summary>
        /// The getters name each new DataTable with these, and Load, Save and AddUser look tables
        /// up by them, so a getter and its lookups always agree.
        /// </summary>
        public const string c_users_datatable = "Users";
	    public const string c_usersgroups_datatable = "UsersGroups";
        public const string c_map_datatable = "Map";
        public const string c_roles_datatable = "Roles";

        /// <summary>
        /// Names of the three relations Load adds; they must be distinct within the DataSet.
        /// </summary>
        public const string c_users_relation = "UsersMembership";
	    public const string c_usersgroups_relation = "UsersGroupsMembership";
        public const string c_roles_relation = "UsersRolesMembership";

        // Users columns.
        public const string c_users_userid = "UserID";
        public const string c_users_username = "UserName";
        public const string c_users_password = "Password";
        public const string c_users_firstname = "FirstName";
        public const string c_users_lastname = "LastName";
        public const string c_users_emailbusiness = "EmailBusiness";
        public const string c_users_emailmobile = "EmailMobile";
        public const string c_users_companyid = "CompanyID";
        /// <summary>
        /// Users.RoleID shares its name with Roles.RoleID and UsersGroups.RoleID; Load relates only
        /// the Roles and Users pair.
        /// </summary>
        public const string c_users_roleid = "RoleID";
        public const string c_users_usergroupid = "UserGroupID";
        public const string c_users_added = "Added";

		// User settings that should be in separate table (but we can't alter)...
		public const string c_users_timezoneid = "TimeZoneID";
        public const string c_users_organization = "Organization";
        public const string c_users_screenresid = "ScreenResID";
        public const string c_users_chartdisplayoption = "ChartDisplayOption";
		public const string c_users_expirationdate = "ExpirationDate";

		public const string c_users_passwordchangetime = "PasswordChangeTime";
		public const string c_users_forcereset = "ForceReset";
		public const string c_users_loginattempts = "LoginAttempts";
		public const string c_users_lastlogintime = "LastLoginTime";

        // UsersGroups columns.
        public const string c_usersgroups_usergroupid = "UserGroupID";
        public const string c_usersgroups_usergroupname = "UserGroupName";
        public const string c_usersgroups_description = "Description";
        public const string c_usersgroups_roleid = "RoleID";
        public const string c_usersgroups_added = "Added";
        // User settings that should be in separate table (but we can't alter)...
        public const string c_usersgroups_screenresid = "ScreenResID";
        public const string c_usersgroups_chartdisplayoption = "ChartDisplayOption";

        // Map columns.
        public const string c_map_trusteeid = "TrusteeID";
        /// <summary>
        /// Together with TrusteeID forms the Map key; TrusteeID points at Users.UserID and
        /// ParentGroupID at UsersGroups.UserGroupID.
        /// </summary>
        public const string c_map_parentgroupid = "ParentGroupID";

        // Roles columns.
        public const string c_roles_roleid = "RoleID";
        public const string c_roles_rolename = "RoleName";
        public const string c_roles_roledescription = "RoleDescription";

        // Potential SQL errors.
        public const int c_sqlerror_duplicatekey = 2601;  // SQL Server Constraint Violation
    }
}
