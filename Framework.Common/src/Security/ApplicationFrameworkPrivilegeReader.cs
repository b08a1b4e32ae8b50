/*
 * Looks up privilege names for a set of role names, using data loaded from the database and cached
 * in this single shared instance. On the first successful call, LoadPrivileges reads one stored
 * procedure result into two role-to-privileges maps: granted privileges first, then exclusions.
 * GetPrivileges collects the granted and the excluded privileges of every given role and returns
 * the granted ones minus the excluded ones. A lock serializes loading and lookups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Framework.Common.DataAccess;
using Framework.Common.Exceptions;
using Framework.Common.Factory;
using Framework.Interfaces.Security;

namespace Framework.Common.Security
{
    /// <summary>
    /// Privilege reader for the application framework data.
    /// </summary>
    [FactoryProductionTarget(typeof(IPrivilegeReader), Lifetime = FactoryTargetLifetime.Singleton)]
    public class ApplicationFrameworkPrivilegeReader : IPrivilegeReader
    {
        #region Public methods

        /// <summary>
        /// Gets the privileges for a set of user roles.
        /// </summary>
        /// <param name="userRoles">The user roles.</param>
        /// <returns>A collection of privileges associated with the set of user roles.</returns>
        public ICollection<string> GetPrivileges(ICollection<string> userRoles)
        {
            // Loading fills both maps, and lookups read them. Holding one lock for the whole call
            // stops a caller from reading a map while another caller is still filling it.
            lock (_syncRoot)
            {
                // Queries the database only while the granted map is empty. A failed load, or a
                // first result set with no rows, leaves it empty, so the next call queries again.
                LoadPrivileges();

                IEnumerable<string> privileges = GetAllPrivileges(userRoles, _rolePrivilege);
                IEnumerable<string> privilegesToExclude = GetAllPrivileges(userRoles, _rolePrivilegeExclusion);

                // Except also removes duplicates and compares names case-sensitively. For example,
                // roles A and B with A→{Read, Write}, B→{Write, Delete} and exclusion B→{Delete}
                // give [Read, Write, Write, Delete] minus [Delete], which returns [Read, Write].
                return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Except(privileges, privilegesToExclude));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A privilege held by several roles appears once per role here. The duplicates are
        /// collapsed later by Except.
        /// </summary>
        private static IEnumerable<string> GetAllPrivileges(IEnumerable<string> roles, IDictionary<string, List<string>> rolePrivilegeMap)
        {
            var privileges = new List<string>();

            foreach (string role in roles)
            {
                IEnumerable<string> rolePrevileges = GetRolePrivileges(role, rolePrivilegeMap);
                privileges.AddRange(rolePrevileges);
            }

            return privileges;
        }

        private static IEnumerable<string> GetRolePrivileges(string roleName, IDictionary<string, List<string>> rolePrivilegeMap)
        {
            List<string> privileges;
            // A role with no entry in the map contributes nothing, so an unknown role name is not
            // an error.
            if (!rolePrivilegeMap.TryGetValue(roleName, out privileges)) { privileges = new List<string>(); }

            return privileges;
        }
        
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void LoadPrivileges()
        {
            if (_rolePrivilege.Count > 0) { return; }

            try
            {
                var query = new Query { CommandText = "ApplicationFramework.GetRolePrivilege", StorageIdentifier = "ApplicationFramework" };
                using (IDataReader reader = ObjectFactory.Resolve<IQueryExecutor>().GetDataReader(query))
                {
                    while (reader.Read())
                    {
                        InsertRolePrivilege(reader, _rolePrivilege);
                    }

                    // Both result sets are required. This exception is caught below, which also
                    // discards the grants already read.
                    if (!reader.NextResult()) { throw new ModuleException("Missing result set for role privilege exclusions."); }

                    while (reader.Read())
                    {
                        InsertRolePrivilege(reader, _rolePrivilegeExclusion);
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing both maps means a partial load is never used and the next call starts
                // over.
                _rolePrivilege.Clear();
                _rolePrivilegeExclusion.Clear();
                using (var loggerClient = new Framework.Common.ClientServices.LoggerClient("Framework.Common.Security")) { loggerClient.LogError(ex, null, "Could not retrieve privileges: {0}", ex.Message); }
            }
        }

        private static void InsertRolePrivilege(IDataRecord reader, IDictionary<string, List<string>> rolePrivilegeMap)
        {
            // Column 0 holds the role name and column 1 the privilege name, in both result sets.
            int columnIndex = 0;

            string role = reader.GetString(columnIndex++);
            string privilege = reader.GetString(columnIndex);

            InsertRolePrivilege(rolePrivilegeMap, role, privilege);
        }

        private static void InsertRolePrivilege(IDictionary<string, List<string>> rolePrivilegeMap, string roleName, string privilegeName)
        {
            // Rows with an empty role or privilege name are skipped.
            if (string.IsNullOrEmpty(roleName) || string.IsNullOrEmpty(privilegeName)) { return; }

            List<string> privileges;
            if (!rolePrivilegeMap.TryGetValue(roleName, out privileges))
            {
                privileges = new List<string>();
                rolePrivilegeMap.Add(roleName, privileges);
            }
            // The same privilege can be added twice for a role. Duplicates are harmless because
            // Except removes them.
            privileges.Add(privilegeName);
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Role names are matched with the default case-sensitive string comparison.
        /// </summary>
        private readonly Dictionary<string, List<string>> _rolePrivilege = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, List<string>> _rolePrivilegeExclusion = new Dictionary<string, List<string>>();
        private readonly object _syncRoot = new object();

        #endregion
    }
}
