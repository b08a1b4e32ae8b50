/*
 * Reads and writes users, user groups, group membership and roles in a SQL Server database through
 * stored procedures, and authenticates users and finds their ids and access levels from that
 * database or from Windows-based authorization. Load fills four DataTables, gives them keys and
 * required columns, and joins them with relations. Callers edit the returned DataSet and hand it
 * to Save, which sends only changed rows (users, then groups, then membership) and reloads. Every
 * query takes a new command from DatabaseCommand, built from the connection string and optional
 * timeout fixed at construction. The public lookups use the built-in table only while built-in
 * authentication is enabled and Windows authorization only while manual Windows authentication is
 * enabled, and they load the service inventory before any Windows lookup.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using ValreNex.Security.Cryptography.Hash;
using System.Configuration;
using ValreNex.SystemLog;
using ValreNex.Utilities;
using Framework.Common.ClientServices;
using Framework.Interfaces.Security;
using System.Security;
using System.Globalization;
using Framework.Common.Security;
using System.Runtime.InteropServices;

namespace ValreNex.Security.UserManager.Data
{
	/// <summary>
	/// Exposed to COM under a fixed Guid and ProgId with no generated class interface, so COM
	/// clients reach members only through IUserData; the SecureString AddUser, FindUserName and
	/// GetEncryptedPassphrase are reachable only from .NET code.
	/// </summary>
	[ComVisible(true)]
	[Guid("119115f2-7539-4cd2-9702-bd8163f6864c")]
	[ClassInterface(ClassInterfaceType.None)] 
	[ProgId("ValreNex.Security.UserManager.IoneUserData")]
    public class IoneUserData : IUserData
    {
        /// <summary>
        /// Purpose value given to SaltedHashProvider both in GetEncryptedPassphrase and in the
        /// password check, so creation and validation of a passphrase always pass the same value.
        /// </summary>
        public static readonly string c_EncryptionPurpose = "{35F6812A-FC7C-4881-A070-10D633AD6814}";

        /// <summary>
        /// Latin-1 maps each byte 0 to 255 to exactly one char and back, so passphrase bytes stored
        /// as a string in the Password column come back as the same bytes when a password is
        /// checked; both conversion sites must keep this one encoding.
        /// </summary>
        public static readonly string c_EncryptionEncoding = "iso-8859-1";

        /// <summary>
        /// Username of the system account: GetSystemAccountUserId looks up its id, and the built-in
        /// password check is skipped for it after the entered name is trimmed and upper-cased, so
        /// "ion_e_system " is skipped as well.
        /// </summary>
        public static readonly string c_SystemUserUsername = "ION_E_SYSTEM";

        /// <summary>
        /// Group id that AddUser maps every new user into; a UsersGroups row with this id must be
        /// loaded, because the group relation set up in Load rejects a membership row whose parent
        /// group is missing.
        /// </summary>
        public static readonly string c_GlobalGroupId = "GLOBALGROUP";

        /// <summary>
        /// Message of the DuplicateUserDataException raised when a user insert or update hits the
        /// duplicate-key error; the username travels in UserDataValue.
        /// </summary>
        public static readonly string c_DuplicateUserExceptionMsg = "duplicate user";

        /// <summary>
        /// Counterpart message for user groups, with the group name in UserDataValue.
        /// </summary>
        public static readonly string c_DuplicateGroupExceptionMsg = "duplicate group exception in IoneUserData.cs";

        #region Properties

        /// <summary>
        /// Set once by a constructor and used by every command; the parameterless constructor reads
        /// it from configuration.
        /// </summary>
        private readonly string connectionString;
        /// <summary>
        /// The database connection string.
        /// </summary>
        public string ConnectionString
        {
            get { return this.connectionString; }
        }

        /// <summary>
        /// Null until set through the property or the two-argument constructor; DatabaseCommand
        /// then falls back to 60 seconds.
        /// </summary>
        private int? commandTimeout;
        /// <summary>
        /// Command timeout value. If not set, defaults to 60.
        /// </summary>
        public int? CommandTimeout
        {
            get { return this.commandTimeout; }
            set { this.commandTimeout = value; }
        }

        /// <summary>
        /// Symbolic name the parameterless constructor hands to Configurator to get the connection
        /// string.
        /// </summary>
        private const string c_IONNetworkSymbolicName = "ION_Network";  // as found in app config files

        /// <summary>
        /// The database command object that all user data queries will be executed against,
        /// using the connection string specified in CI and the command timeout value (defaults to 60).
        /// </summary>
        private SqlCommand DatabaseCommand
        {
            // Each read builds a new stored-procedure command with its own new, unopened
            // connection, so a caller keeps the one instance it read, sets CommandText and
            // parameters on it, and opens its connection or lets a data adapter do so.
            get
            {
                SqlCommand command = new SqlCommand();
                command.Connection = new SqlConnection(this.connectionString);
                command.CommandType = CommandType.StoredProcedure;
                // For example, a null timeout gives 60 seconds, while 120 passed to the
                // two-argument constructor gives 120.
                command.CommandTimeout = this.CommandTimeout ?? 60;
                
                return command;
            }
        }

        /// <summary>
        /// Access level meaning no access; the Windows access-level lookups map a missing identity
        /// to it, and FindUserAccessLevel treats it as a failure.
        /// </summary>
        private int CymeviaAccessLevelNone => 0;

        #endregion

        /// <summary>
        /// Resolves the connection string from configuration; commandTimeout stays null, so
        /// commands use 60 seconds.
        /// </summary>
        public IoneUserData()
        {
            this.connectionString = Configurator.GetConnectionString(c_IONNetworkSymbolicName);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IoneUserData"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public IoneUserData(string connectionString)
		{
            this.connectionString = connectionString;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="IoneUserData"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="commandTimeout">The command timeout in seconds.</param>
        public IoneUserData(string connectionString, int commandTimeout)
        {
            this.connectionString = connectionString;
            this.commandTimeout = commandTimeout;
        }

		/// <summary>
		/// The get default system account user id.
		/// </summary>
		/// <returns>
		/// The <see cref="string"/>.
		/// </returns>
		public string GetSystemAccountUserId()
		{
			// Runs Users_GetUserIdViaLogin for the system username and returns UserID from the
			// first row; the empty start value is never returned, because a missing row throws
			// instead.
			var result = string.Empty;

			var table = new DataTable();
			var sqlConnection = new SqlConnection(this.connectionString);

			using (sqlConnection)
			{
				using (var command = this.DatabaseCommand)
				{
					command.CommandText = "dbo.Users_GetUserIdViaLogin";
					command.Parameters.Add(new SqlParameter("@Username", c_SystemUserUsername));

					var adapter = new SqlDataAdapter(command);
					command.Connection.Open();
					adapter.Fill(table);
					command.Connection.Close();
				}
			}

			if ((table != null) && (table.Rows.Count > 0))
			{
				// The cast needs a non-null string in UserID; a DBNull there throws
				// InvalidCastException.
				result = (string)table.Rows[0]["UserID"];
			}
			else
			{
				// A missing system account is reported as a configuration error, not as an empty
				// id.
				throw new ConfigurationErrorsException("System user account " + c_SystemUserUsername + " not found in database.");
			}

			return result;
		}

        /// <summary>
        /// Saves the users table.
        /// </summary>
        /// <param name="users">The users table.</param>
        protected void SaveUsers(DataTable users)
        {
            // Walks a change table row by row, and unchanged rows send nothing; each changed row
            // gets its own command and connection, so rows sent before a failing row are already
            // written when the exception leaves the loop.
            foreach (DataRow user in users.Rows)
            {
                // Added and Modified rows share one insert-or-update procedure keyed by UserID, so
                // a new row and an edited row send the same sixteen parameters.
                if ((user.RowState == DataRowState.Added) || (user.RowState == DataRowState.Modified))
                {
                    using (SqlCommand command = DatabaseCommand)
                    {
                        command.CommandText = "spUsers_InsertUpdateUser";
                        // Each value is read by column name, so the Users table must hold every
                        // one of these columns as returned by Users_GetUsersAll, or the indexer
                        // throws.
                        command.Parameters.Add(new SqlParameter("@UserID", user["UserID"]));
                        command.Parameters.Add(new SqlParameter("@UserName", user["UserName"]));
                        command.Parameters.Add(new SqlParameter("@Password", user["Password"]));
                        command.Parameters.Add(new SqlParameter("@FirstName", user["FirstName"]));
                        command.Parameters.Add(new SqlParameter("@LastName", user["LastName"]));
                        command.Parameters.Add(new SqlParameter("@EmailBusiness", user["EmailBusiness"]));
                        command.Parameters.Add(new SqlParameter("@EmailMobile", user["EmailMobile"]));
                        command.Parameters.Add(new SqlParameter("@CompanyID", user["CompanyID"]));
                        command.Parameters.Add(new SqlParameter("@RoleID", user["RoleID"]));
                        command.Parameters.Add(new SqlParameter("@UserGroupID", user["UserGroupID"]));
                        command.Parameters.Add(new SqlParameter("@Added", user["Added"]));
                        command.Parameters.Add(new SqlParameter("@Organization", user["Organization"]));
                        command.Parameters.Add(new SqlParameter("@PasswordChangeTime", user["PasswordChangeTime"]));
                        command.Parameters.Add(new SqlParameter("@ForceReset", user["ForceReset"]));
                        command.Parameters.Add(new SqlParameter("@LoginAttempts", user["LoginAttempts"]));
                        command.Parameters.Add(new SqlParameter("@LastLoginTime", user["LastLoginTime"]));

                        try
                        {
                            command.Connection.Open();
                            command.ExecuteNonQuery();
                            command.Connection.Close();
                        }
                        catch (SqlException exception)
                        {
                            // Only the duplicate-key error number is logged and turned into
                            // DuplicateUserDataException carrying the username; any other SQL
                            // error leaves through the bare throw with its stack trace kept.
                            if (exception.Number.Equals(UserDataSchema.c_sqlerror_duplicatekey))
                            {
                                Logger.Write(LogPriority.MajorInformational, null, exception.Message + "\n" + exception.StackTrace, exception);
                                throw new DuplicateUserDataException(c_DuplicateUserExceptionMsg, user["UserName"].ToString());
                            }
                            throw;
                        }
                    }
                }
                else if (user.RowState == DataRowState.Deleted)
                {
                    using (SqlCommand command = DatabaseCommand)
                    {
                        command.CommandText = "Users_DeleteUser";
                        // A deleted row's current values cannot be read, so the key comes from its
                        // Original version.
                        command.Parameters.Add(new SqlParameter("@UserID", user["UserID", DataRowVersion.Original]));

                        command.Connection.Open();
                        command.ExecuteNonQuery();
                        command.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the users' groups table.
        /// </summary>
        /// <param name="usersGroups">The users' groups table.</param>
        protected void SaveUsersGroups(DataTable usersGroups)
        {
            // Same per-row pattern as SaveUsers, applied to the user groups change table.
            foreach (DataRow usersGroup in usersGroups.Rows)
            {
                if ((usersGroup.RowState == DataRowState.Added) || (usersGroup.RowState == DataRowState.Modified))
                {
                    using (SqlCommand command = DatabaseCommand)
                    {
                        command.CommandText = "spUsersGroups_InsertUpdateGroup";

                        // The table's UserGroupID and UserGroupName columns feed the procedure's
                        // @GroupID and @GroupName parameters.
                        command.Parameters.Add(new SqlParameter("@GroupID", usersGroup["UserGroupID"]));
                        command.Parameters.Add(new SqlParameter("@GroupName", usersGroup["UserGroupName"]));
                        command.Parameters.Add(new SqlParameter("@Description", usersGroup["Description"]));
                        command.Parameters.Add(new SqlParameter("@RoleID", usersGroup["RoleID"]));
                        command.Parameters.Add(new SqlParameter("@Added", usersGroup["Added"]));

                        try
                        {
                            command.Connection.Open();
                            command.ExecuteNonQuery();
                            command.Connection.Close();
                        }
                        catch (SqlException exception)
                        {
                            // The duplicate-key error becomes DuplicateUserDataException carrying
                            // the group name; other SQL errors are rethrown unchanged.
                            if (exception.Number.Equals(UserDataSchema.c_sqlerror_duplicatekey))
                            {
                                Logger.Write(LogPriority.MajorInformational, null, exception.Message + "\n" + exception.StackTrace, exception);
                                throw new DuplicateUserDataException(c_DuplicateGroupExceptionMsg, usersGroup["UserGroupName"].ToString());
                            }
                            throw;
                        }
                    }
                }
                else if (usersGroup.RowState == DataRowState.Deleted)
                {
                    using (SqlCommand command = DatabaseCommand)
                    {
                        command.CommandText = "UsersGroups_DeleteUserGroup";
                        // Original version again, since a deleted row exposes only its original
                        // values.
                        command.Parameters.Add(new SqlParameter("@UserGroupID", usersGroup["UserGroupID", DataRowVersion.Original]));

                        command.Connection.Open();
                        command.ExecuteNonQuery();
                        command.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the membership table.
        /// </summary>
        /// <param name="membership">The membership table.</param>
        protected void SaveMap(DataTable membership)
        {
            // Membership rows are only added or deleted; a Modified row sends nothing, so moving a
            // user between groups has to be expressed as one deleted row and one added row.
            foreach (DataRow group in membership.Rows)
            {
                if (group.RowState == DataRowState.Added)
                {
                    using (SqlCommand command = DatabaseCommand)
                    {
                        command.CommandText = "spUsers_AddUserToGroup";
                        command.Parameters.Add(new SqlParameter("@aUserID", group["TrusteeID"]));
                        command.Parameters.Add(new SqlParameter("@aGroupID", group["ParentGroupID"]));

                        command.Connection.Open();
                        command.ExecuteNonQuery();
                        command.Connection.Close();
                    }
                }
                else if (group.RowState == DataRowState.Deleted)
                {
                    using (SqlCommand command = DatabaseCommand)
                    {
                        command.CommandText = "spUsers_RemoveUserFromGroup";
                        // Both halves of the composite key come from the deleted row's Original
                        // version.
                        command.Parameters.Add(new SqlParameter("@aUserID", group["TrusteeID", DataRowVersion.Original]));
                        command.Parameters.Add(new SqlParameter("@aGroupID", group["ParentGroupID", DataRowVersion.Original]));

                        command.Connection.Open();
                        command.ExecuteNonQuery();
                        command.Connection.Close();
                    }
                }                
            }
        }

        /// <summary>
        /// Copies the string into the SecureString one char at a time and then makes it read-only;
        /// a null input or target returns at once and leaves the target empty and writable, so a
        /// null password reaches authentication as an empty SecureString.
        /// </summary>
        private static void PopulateSecureString(string input, SecureString secureString)
        {
            if (input == null || secureString == null)
            {
                return;
            }

            string passwordAsString = (string)input;
            foreach (char c in passwordAsString)
            {
                secureString.AppendChar(c);
            }

            secureString.MakeReadOnly();
        }

        /// <summary>
        /// Returns the access level of the authorization found for the name, or the none value 0
        /// when that authorization has no identity.
        /// </summary>
        private int FindActiveDirectoryUserAccessLevel(string userName)
        {
            var userAuthorization = AuthorizationFactory.GetAuthorization(userName);

            var identity = userAuthorization.UserIdentity;

            if (identity == null)
            {
                return CymeviaAccessLevelNone;
            }
            return (int)identity.AccessLevel;
        }

        #region Properties

		/// <summary>
		/// Gets the roles.
		/// </summary>
		/// <value>The roles.</value>
		public DataTable Roles
        {
            // Every read runs the query again and returns a new table named from UserDataSchema,
            // so Load can find it by name; RoleID is the key that the roles relation in Load
            // points Users.RoleID at.
            get
            {
                DataTable entry = new DataTable(UserDataSchema.c_roles_datatable);
                SqlConnection sqlConnection = new SqlConnection(this.connectionString);
                using (sqlConnection)
                {
                    using (var command = DatabaseCommand)
                    {
                        command.CommandText = "dbo.Users_GetRolesAll";
                        SqlDataAdapter adapter = new SqlDataAdapter(command);
                        command.Connection.Open();
                        adapter.Fill(entry);
                        command.Connection.Close();
                        entry.PrimaryKey = new DataColumn[] {entry.Columns[UserDataSchema.c_roles_roleid]};
                    }
                }
                return(entry);
            }
        }

		/// <summary>
		/// Gets the users.
		/// </summary>
		/// <value>The users.</value>
		public DataTable Users
        {
            get
            {
                DataTable entry = new DataTable(UserDataSchema.c_users_datatable);
				SqlConnection sqlConnection = new SqlConnection(this.connectionString);
				using (sqlConnection)
				{
					using (var command = DatabaseCommand)
					{
						command.CommandText = "Users_GetUsersAll";
						SqlDataAdapter adapter = new SqlDataAdapter(command);
						command.Connection.Open();
						adapter.Fill(entry);
						command.Connection.Close();

		                // These keys and required columns are set after Fill, so the loaded rows
		                // must already satisfy them or setting them throws, and every new row must
		                // carry UserID, UserName, Password, RoleID, TimeZoneID and
		                // ChartDisplayOption, all six of which AddUser fills.
		                entry.PrimaryKey = new DataColumn[] {entry.Columns[UserDataSchema.c_users_userid]};
		                entry.Columns[UserDataSchema.c_users_userid].AllowDBNull = false;
		                entry.Columns[UserDataSchema.c_users_userid].Unique = true;
		                entry.Columns[UserDataSchema.c_users_username].AllowDBNull = false;
		                entry.Columns[UserDataSchema.c_users_password].AllowDBNull = false;
		                entry.Columns[UserDataSchema.c_users_roleid].AllowDBNull = false;
		                entry.Columns[UserDataSchema.c_users_timezoneid].AllowDBNull = false;
		                entry.Columns[UserDataSchema.c_users_chartdisplayoption].AllowDBNull = false;
		            }
				}
                return(entry);
            }
        }

		/// <summary>
		/// Gets the users groups.
		/// </summary>
		/// <value>The users groups.</value>
		public DataTable UsersGroups
        {
            get
            {
                DataTable entry = new DataTable(UserDataSchema.c_usersgroups_datatable);
				using (var command = DatabaseCommand)
				{
					command.CommandText = "spUsersGroups_GetAllMembershipGroups";
					SqlDataAdapter adapter = new SqlDataAdapter(command);
					command.Connection.Open();
					adapter.Fill(entry);
					command.Connection.Close();

	                // Keyed on UserGroupID; new group rows need UserGroupID, UserGroupName and
	                // RoleID.
	                entry.PrimaryKey = new DataColumn[] {entry.Columns[UserDataSchema.c_usersgroups_usergroupid]};
	                entry.Columns[UserDataSchema.c_usersgroups_usergroupid].AllowDBNull = false;
	                entry.Columns[UserDataSchema.c_usersgroups_usergroupname].AllowDBNull = false;
	                entry.Columns[UserDataSchema.c_usersgroups_roleid].AllowDBNull = false;
	            }
                return(entry);
            }
        }

		/// <summary>
		/// Gets the users groups membership.
		/// </summary>
		/// <value>The users groups membership.</value>
		public DataTable UsersGroupsMembership
        {
            get
            {
                DataTable entry = new DataTable(UserDataSchema.c_map_datatable);
				using (var command = DatabaseCommand)
				{
					command.CommandText = "spUsersGroups_GetGroupMembershipMap";
					SqlDataAdapter adapter = new SqlDataAdapter(command);
					command.Connection.Open();
					adapter.Fill(entry);
					command.Connection.Close();

	                // The key is the pair of TrusteeID and ParentGroupID, so a user is mapped into
	                // a given group at most once; adding the same pair again throws
	                // ConstraintException.
	                entry.PrimaryKey = new DataColumn[] {entry.Columns[UserDataSchema.c_map_trusteeid], entry.Columns[UserDataSchema.c_map_parentgroupid]};
	                entry.Columns[UserDataSchema.c_map_trusteeid].AllowDBNull = false;
	                entry.Columns[UserDataSchema.c_map_parentgroupid].AllowDBNull = false;
				}
                return(entry);
            }
        }        

        #endregion Properties

        #region IUserData Members

		/// <summary>
		/// The load.
		/// </summary>
		/// <returns>The <see cref="DataSet"/>.</returns>
		public System.Data.DataSet Load()
        {
            // Runs four queries, one per table getter, in the order membership, users, groups,
            // roles; the tables are read one after another, not as one snapshot.
            DataSet userGroupMap = new DataSet(UserDataSchema.c_user_data);
            userGroupMap.Tables.Add(this.UsersGroupsMembership);
            userGroupMap.Tables.Add(this.Users);
            userGroupMap.Tables.Add(this.UsersGroups);    
			userGroupMap.Tables.Add(this.Roles);
            
            // Links Users.UserID to Map.TrusteeID with cascading delete and update. Deleting a
            // user row in the DataSet also marks its membership rows deleted, and Save then sends
            // those through SaveMap after SaveUsers.
            DataRelation userRelation = new DataRelation(UserDataSchema.c_users_relation, userGroupMap.Tables[UserDataSchema.c_users_datatable].Columns[UserDataSchema.c_users_userid],
                userGroupMap.Tables[UserDataSchema.c_map_datatable].Columns[UserDataSchema.c_map_trusteeid]);
            userGroupMap.Relations.Add(userRelation);
            userRelation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
            userRelation.ChildKeyConstraint.UpdateRule = Rule.Cascade;

            // Same link from UsersGroups.UserGroupID to Map.ParentGroupID, so deleting a group row
            // in the DataSet marks its membership rows deleted too.
            DataRelation groupRelation = new DataRelation(UserDataSchema.c_usersgroups_relation, userGroupMap.Tables[UserDataSchema.c_usersgroups_datatable].Columns[UserDataSchema.c_usersgroups_usergroupid],
                userGroupMap.Tables[UserDataSchema.c_map_datatable].Columns[UserDataSchema.c_map_parentgroupid]);
            userGroupMap.Relations.Add(groupRelation);
            groupRelation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
            groupRelation.ChildKeyConstraint.UpdateRule = Rule.Cascade;

            // Links Roles.RoleID to Users.RoleID; through the foreign key this relation creates, a
            // user row is accepted only when its RoleID names a loaded role.
            DataRelation rolesRelation = new DataRelation(UserDataSchema.c_roles_relation, userGroupMap.Tables[UserDataSchema.c_roles_datatable].Columns[UserDataSchema.c_roles_roleid],
                userGroupMap.Tables[UserDataSchema.c_users_datatable].Columns[UserDataSchema.c_users_roleid]);
			userGroupMap.Relations.Add(rolesRelation);

			// With constraints on, keys, required columns and relations are checked as callers
			// edit the DataSet, not first at Save.
			userGroupMap.EnforceConstraints = true;
            return userGroupMap;
        }

		/// <summary>
		/// The save.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <returns>The <see cref="DataSet"/>.</returns>
		public DataSet Save(DataSet relationship)
        {
			// Only the copy from GetChanges is written, so the caller's DataSet keeps its pending
			// changes and callers should continue with the fresh Load that Save returns.
			// GetChanges gives null when nothing changed, and then nothing is written and the
			// method only reloads.
			DataSet changes =  relationship.GetChanges();
            if (changes != null)
            {
                // Always process the user data first.
                if (changes.Tables[UserDataSchema.c_users_datatable].Rows.Count != 0)
                {
                    SaveUsers(changes.Tables[UserDataSchema.c_users_datatable]);
                }
                if (changes.Tables[UserDataSchema.c_usersgroups_datatable].Rows.Count != 0)
                {
                    SaveUsersGroups(changes.Tables[UserDataSchema.c_usersgroups_datatable]);
                }
                // Membership goes last, after users and groups, so a mapping that names a newly
                // added user or group reaches the database after that user or group does.
                if (changes.Tables[UserDataSchema.c_map_datatable].Rows.Count != 0)
                {
                    SaveMap(changes.Tables[UserDataSchema.c_map_datatable]);
                }
            }
            // Return the updated database (so that RowVersion, RowState is updated).
            return Load();
        }

		/// <summary>
		/// Adds a new user. Have to do some of these manually due to how the user manager schema is set up.  Not ideal.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="password">The new password.</param>
		/// <param name="role">The role (e.g. Administrator)</param>
		public void AddUser(string username, System.Security.SecureString password, int role)
		{
			// Loads the full database so the new rows are checked against its keys and relations,
			// builds the user row, maps it into GLOBALGROUP and saves; Save sends the user row
			// before its membership row.
			var data = this.Load();

			// A new GUID string becomes the UserID, and the membership row uses the same value as
			// TrusteeID.
			string userID = System.Guid.NewGuid().ToString();

			var myNewRow = data.Tables[UserDataSchema.c_users_datatable].NewRow();
			myNewRow[UserDataSchema.c_users_userid] = userID;
			myNewRow[UserDataSchema.c_users_username] = username;
			// The stored password is the Latin-1 passphrase string from GetEncryptedPassphrase,
			// never the plain text.
			myNewRow[UserDataSchema.c_users_password] = GetEncryptedPassphrase(password);
			myNewRow[UserDataSchema.c_users_forcereset] = false;
			// The role goes in as its decimal string, e.g. role 2 becomes "2", and must match a
			// RoleID in Roles or the roles relation rejects the row.
			myNewRow[UserDataSchema.c_users_roleid] = System.Convert.ToString(role);
			// TimeZoneID 0 and ChartDisplayOption "Image" fill columns the Users getter makes
			// required; Added takes local time.
			myNewRow[UserDataSchema.c_users_timezoneid] = 0;
			myNewRow[UserDataSchema.c_users_chartdisplayoption] = "Image";
			myNewRow[UserDataSchema.c_users_added] = DateTime.Now;
			// UserName carries no unique rule in the DataSet, so a repeated username is not
			// stopped here; if the insert raises the duplicate-key error, Save surfaces it as
			// DuplicateUserDataException.
			data.Tables[UserDataSchema.c_users_datatable].Rows.Add(myNewRow);

			// Add the user to the primary group.
			data = this.AddUserToUsersGroup(data, userID, IoneUserData.c_GlobalGroupId);

			// And save the new user, since the add dialog looks for the user in the database.
			this.Save(data);
		}

		/// <summary>
		/// Adds a new user. Have to do some of these manually due to how the user manager schema is set up.  Not ideal.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="password">The new password.</param>
		/// <param name="role">The role (e.g. Administrator)</param>
		public void AddUser(string username, string password, int role)
		{
			// Copies the password into a SecureString, clears the temporary char array and
			// delegates, and the SecureString is disposed after the add; a null password throws
			// NullReferenceException at ToCharArray.
			using (var passwdString = new SecureString())
			{
				var passwdChars = password.ToCharArray();
				foreach (char c in passwdChars) passwdString.AppendChar(c);
				System.Array.Clear(passwdChars, 0, passwdChars.Length);

				this.AddUser(username, passwdString, role);
			}
		}

		/// <summary>
		/// Determines whether a username exists.  Note that this will actually create the user in iKS if it doesn't already exist.
		/// </summary>
		/// <param name="username">The username to check.</param>
		/// <returns>True/false</returns>
		public bool IsExistingUser(string username)
		{
		    // For the built-in check, a user exists when a non-empty stored password comes back; a
		    // row whose Password is DBNull reads as empty and falls through to the Windows check.
		    if (UserAuthentication.BuiltInAuthenticationIsEnabled)
		    {
		        string currentPassword = this.FindUserPassword(username);
		        if (!string.IsNullOrEmpty(currentPassword))
		        {
		            return true;
		        }
		    }
		
		    if (UserAuthentication.WindowsManualAuthenticationIsEnabled)
		    {
		        // The Windows check needs the service inventory; if it is neither loaded nor
		        // loadable, the method throws instead of answering false.
		        if (!ServiceInventoryLoader.IsLoaded() && !ServiceInventoryLoader.TryLoad())
		        {
		            throw new System.InvalidOperationException("Could not load application modules service inventory. Are the services running?");
		        }
		
		        // try windows from standalone service
		        var windowsAuthentication = new WindowsAuthentication();
		        // Builds the canonical id from the "windows" type, the domain or machine name (or
		        // "localhost" when that is null) and the username; the user exists when the
		        // authorization found for that id carries an identity.
		        var windowsCanonicalId = UserIdentity.GetCanonicalIdentifier("windows", windowsAuthentication.DomainOrMachineName ?? "localhost", username);
		        var userAndRoleInfoFromLocalDatabase = AuthorizationFactory.GetAuthorization(windowsCanonicalId);
		        var userIdentity = userAndRoleInfoFromLocalDatabase?.UserIdentity;
		
		        if (userIdentity != null)
		        {
		            return true;
		        }
		    }

		    // Reached when neither enabled source knows the user, or when both modes are disabled.
		    return false;
		}

		/// <summary>
		/// Checks the user name and password (level 1, or for the built in users in the iKon local database).  Returns false
		/// if no user exists.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="passwordEntered">The password entered to verify.</param>
		/// <returns>True/false</returns>
		private bool VerifyCYMEVIAUserPassword(string username, System.Security.SecureString passwordEntered)
		{
		    // An empty stored password means no such user and returns false without hashing
		    // anything; otherwise the stored Latin-1 string is turned back into passphrase bytes
		    // and validated against the entered password.
		    bool retVal = false;
		    string currentPassword = this.FindUserPassword(username);
		
		    if (!string.IsNullOrEmpty(currentPassword))
		    {
		        Encoding usedEncoding = Encoding.GetEncoding(IoneUserData.c_EncryptionEncoding);
		        byte[] currentPassphrase = usedEncoding.GetBytes(currentPassword);
		
		        retVal = SaltedHashProvider.DecryptAndValidate(passwordEntered, currentPassphrase, IoneUserData.c_EncryptionPurpose);
		    }
		
		    return retVal;
		}

		/// <summary>
		/// Gets the canonical user identifier using authentication if authentication is successful.  Return null if authentication is unsuccessful.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="passwordEntered">The password entered to verify.</param>
		/// <returns>A canonical user identifier or null if authenication was unsuccessful</returns>
		public string GetCanonicalUserIdentifierUsingAuthentication(string username, string passwordEntered)
		{
			// A null password becomes an empty SecureString through PopulateSecureString; the
			// SecureString is disposed once the SecureString overload returns.
			using (var passwdString = new SecureString())
			{
				PopulateSecureString(passwordEntered, passwdString);
				return this.GetCanonicalUserIdentifierUsingAuthentication(username, passwdString);
			}
		}

		/// <summary>
		/// Gets the canonical user identifier using authentication if authentication is successful.  Return null if authentication is unsuccessful.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="passwordEntered">The password entered to verify.</param>
		/// <returns>A canonical user identifier or null if authenication was unsuccessful</returns>
		public string GetCanonicalUserIdentifierUsingAuthentication(string username, SecureString passwordEntered)
		{
			// Try any single hard-coded account (really intended for system user)... THEN Try CYMEVIA user database... THEN try for AD single sign-on... THEN give up if none found
			UserIdentity userDefinition = null;
			// The conditions short-circuit left to right, so the database is queried only for a
			// non-null name other than the system account while built-in authentication is on;
			// e.g. " ion_e_system" trims and upper-cases to ION_E_SYSTEM and moves on to the
			// Windows path.
			if (username != null && username.Trim().ToUpper(CultureInfo.InvariantCulture) != c_SystemUserUsername && UserAuthentication.BuiltInAuthenticationIsEnabled && this.VerifyCYMEVIAUserPassword(username, passwordEntered))
			{
				// The identity takes the username as stored in the table, not as entered.
				username = this.FindUserName(username);

				// good enough - caller will fetch access level via FindUserAccessLevel(<canonical name>)
				userDefinition = new UserIdentity("internal", "database", username, "0");
			}

			// The Windows path runs only when the built-in path produced no identity, including
			// after a wrong password; a service inventory that cannot be loaded throws rather than
			// returning null.
			if (userDefinition == null && UserAuthentication.WindowsManualAuthenticationIsEnabled)
			{
				UserAuthorization userAndRoleInfoFromLocalDatabase;
				if (!ServiceInventoryLoader.IsLoaded() && !ServiceInventoryLoader.TryLoad())
				{
					throw new System.InvalidOperationException("Could not load application modules service inventory. Are the services running?");
				}
				AuthorizationFactory.Authenticate(username, passwordEntered, out userAndRoleInfoFromLocalDatabase); // full access level for the user as defined centrally with site admin (guaranteed by iClient/Server)
				userDefinition = userAndRoleInfoFromLocalDatabase?.UserIdentity;
			}

			// Null when neither source authenticated the user.
			return userDefinition?.CanonicalUserName;
		}

		/// <summary>
		/// Gets the encrypted password.
		/// </summary>
		/// <param name="password">The password.</param>
		/// <returns>The encrypted password.</returns>
		public static string GetEncryptedPassphrase(SecureString password)
		{
		    // The passphrase bytes are returned as a Latin-1 string, the form the Password column
		    // holds and the password check turns back into bytes.
		    byte[] currentPassphrase = SaltedHashProvider.GenerateEncryptedPassphrase(password, c_EncryptionPurpose);
		
		    Encoding usedEncoding = Encoding.GetEncoding(IoneUserData.c_EncryptionEncoding);
		    string availablePassphrase = usedEncoding.GetString(currentPassphrase);
		
		    return availablePassphrase;
		}

		/// <summary>
		/// Gets the encrypted password.
		/// </summary>
		/// <param name="password">The password.</param>
		/// <returns>The encrypted password.</returns>
		public static string GetEncryptedPassphrase(string password)
		{
			// Same SecureString copy as the string AddUser: the char array is cleared after
			// copying, and a null password throws at ToCharArray.
			using (var passwdString = new SecureString())
			{
				var passwdChars = password.ToCharArray();
				foreach (char c in passwdChars) passwdString.AppendChar(c);
				System.Array.Clear(passwdChars, 0, passwdChars.Length);
				return GetEncryptedPassphrase(passwdString);
			}
		}

		/// <summary>
		/// Finds the user password based on the username passed in.
		/// </summary>
		/// <param name="username">User name.</param>
		/// <returns>The current (encrypted) password in the database.</returns>
		public string FindUserPassword(string username)
		{
		    // Returns the Password of the first row Users_GetInfoByUsername yields, or an empty
		    // string when no row comes back; a DBNull password also becomes empty through
		    // ToString, and callers read empty as no such user.
		    DataTable data = new DataTable("Password");
		    string retPasswordString = string.Empty;
		    using (var command = this.DatabaseCommand)
		    {
		        command.CommandText = "Users_GetInfoByUsername";
				SqlDataAdapter adapter = new SqlDataAdapter(command);
				command.Parameters.Add(new SqlParameter("@Username", username));
		        command.Connection.Open();
		        adapter.Fill(data);
		        command.Connection.Close();
		    }
		    if (data.Rows.Count > 0)
		    {
		        // We get only one row
		        retPasswordString = data.Rows[0]["Password"].ToString();
		    }

		    return retPasswordString;
		}

		/// <summary>
		/// Finds the user name based on the username passed in.
		/// </summary>
		/// <param name="username">User name.</param>
		/// <returns>The current user name in the database.</returns>
		public string FindUserName(string username)
		{
			// Same procedure as FindUserPassword but returns the UserName column, or an empty
			// string when no row comes back; Fill opens and closes the command's connection
			// itself, so no explicit Open is needed.
			using (DataTable data = new DataTable("Password"))
			{
				string retUsernameString = string.Empty;

				using (var command = this.DatabaseCommand)
				{
					command.CommandText = "Users_GetInfoByUsername";
					using (SqlDataAdapter adapter = new SqlDataAdapter(command))
					{
						command.Parameters.Add(new SqlParameter("@Username", username));
						adapter.Fill(data);
					}
				}

				if (data.Rows.Count > 0)
				{
					// We get only one row
					retUsernameString = data.Rows[0]["UserName"].ToString();
				}

				return retUsernameString;
			}
		}

        public string FindUserId(UserIdentity userIdentity)
        {
            DataTable data = new DataTable("UserId");
            string retUserId = string.Empty;

            // The built-in lookup serves only "internal" identities while built-in authentication
            // is on, and takes UserID from the procedure's first row.
            if (UserAuthentication.BuiltInAuthenticationIsEnabled && userIdentity.AuthenticationType == "internal")
            {
                using (var command = this.DatabaseCommand)
                {
                    command.CommandText = "Users_GetInfoByUsername";
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    command.Parameters.Add(new SqlParameter("@Username", userIdentity.UserName));
                    command.Connection.Open();
                    adapter.Fill(data);
                    command.Connection.Close();
                }

                if (data.Rows.Count > 0)
                {
                    // We get only one row
                    retUserId = data.Rows[0]["UserID"].ToString();
                }
            }

            // The Windows branch runs only when no id was found and the identity's type is
            // "windows", so an internal user with no row returns an empty string. A UserId already
            // on the identity is returned as is; otherwise the authorization found by canonical
            // name must carry an identity, or ConfigurationErrorsException is thrown.
            if (string.IsNullOrEmpty(retUserId) && UserAuthentication.WindowsManualAuthenticationIsEnabled && userIdentity.AuthenticationType == "windows")
            {
                if (!ServiceInventoryLoader.IsLoaded() && !ServiceInventoryLoader.TryLoad())
                {
                    throw new System.InvalidOperationException("Could not load application modules service inventory. Are the services running?");
                }
                if (string.IsNullOrWhiteSpace(userIdentity.UserId))
                {
                    var userAndRoleInfoFromLocalDatabase = AuthorizationFactory.GetAuthorization(userIdentity.CanonicalUserName);
                    var usrid = userAndRoleInfoFromLocalDatabase.UserIdentity;

                    if (usrid != null)
                    {
                        retUserId = usrid.UserId;
                    }
                    else
                    {
                        throw new ConfigurationErrorsException("User account " + userIdentity.CanonicalUserName + " not found.");
                    }
                }
                else
                {
                    retUserId = userIdentity.UserId;
                }
            }

            // Empty when the identity's type matches no enabled mode.
            return retUserId;
        }

		/// <summary>
		/// The find user access level. If no access level is found, a <see cref="DuplicateUserDataException"/> is thrown.
		/// </summary>
		/// <param name="canonicalUserName">The user to look for.</param>
		/// <returns>Access/privilege level.</returns>
		public int FindUserAccessLevel(string canonicalUserName)
        {
			// Every failure, an unparsable canonical name included, is reported as
			// DuplicateUserDataException with the name in UserDataValue, so callers catch that
			// type to learn that no access level exists.
			UserIdentity uid;
			try
			{
				uid = new UserIdentity(canonicalUserName);
			}
			catch (ArgumentException aex)
			{
				throw new DuplicateUserDataException("Cannot retrieve access level.", canonicalUserName, aex);
			}

            if (uid.AuthenticationType.Equals("internal") && UserAuthentication.BuiltInAuthenticationIsEnabled)
            {
                DataTable data = new DataTable("AccessLevel");

                using (var command = this.DatabaseCommand)
                {
                    command.CommandText = "Users_GetInfoByUsername";
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    command.Parameters.Add(new SqlParameter("@Username", uid.UserName));
                    command.Connection.Open();
                    adapter.Fill(data);
                    command.Connection.Close();
                }

                // Only a single matching row counts; zero or several rows fall through to the
                // final throw, since the Windows branch cannot match an internal name.
                if (data.Rows.Count == 1)
                {
                    // The RoleID value is parsed as the access level, e.g. RoleID 3 returns 3; a
                    // non-numeric value throws FormatException.
                    return int.Parse(data.Rows[0]["RoleID"].ToString());
                }
            }

			if (uid.AuthenticationType.Equals("windows") && UserAuthentication.WindowsManualAuthenticationIsEnabled)
			{
				if (!ServiceInventoryLoader.IsLoaded() && !ServiceInventoryLoader.TryLoad())
				{
					throw new System.InvalidOperationException("Could not load application modules service inventory. Are the services running?");
				}
				var userAndRoleInfoFromLocalDatabase = AuthorizationFactory.GetAuthorization(uid.CanonicalUserName);
				// A missing identity counts as 0, and 0 throws below, so this branch never returns
				// 0.
				var rval = userAndRoleInfoFromLocalDatabase.UserIdentity != null ? (int) userAndRoleInfoFromLocalDatabase.UserIdentity.AccessLevel : this.CymeviaAccessLevelNone;
				if (rval == this.CymeviaAccessLevelNone)
				{
					throw new DuplicateUserDataException("Cannot retrieve access level.", uid.UserName);
				}
				return rval;
			}

			// Reached for an internal name while built-in authentication is off, a windows name
			// while Windows authentication is off, any other type, or an internal name without
			// exactly one row.
			throw new DuplicateUserDataException("Cannot retrieve access level.", uid.UserName);
		}

		/// <summary>
		/// The add user to users group.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="trusteeID">The trustee id.</param>
		/// <param name="parentGroupID">The parent group id.</param>
		/// <returns>The <see cref="DataSet"/>.</returns>
		public DataSet AddUserToUsersGroup(DataSet ds, string trusteeID, string parentGroupID)
		{
			// Adds an Added row to the Map table of the given DataSet and returns the same
			// instance, and nothing is written until Save. The composite key rejects a pair
			// already present, and the relations require both ids to exist in Users and
			// UsersGroups.
			var myNewRow2 = ds.Tables[UserDataSchema.c_map_datatable].NewRow();
			myNewRow2[UserDataSchema.c_map_trusteeid] = trusteeID;
			myNewRow2[UserDataSchema.c_map_parentgroupid] = parentGroupID;
 
			ds.Tables[UserDataSchema.c_map_datatable].Rows.Add(myNewRow2);
 
			return ds;
 		}
		#endregion
	}
}
