/*
 * Authenticates and looks up Windows accounts through System.DirectoryServices.AccountManagement
 * and turns them into UserIdentity objects whose privilege comes from group membership. The
 * constructor reads connection settings (context type, container, options, domain or machine name,
 * optional connection account and password) from the "Security" registry subkey. Where no setting
 * is found, it uses defaults that depend on whether the machine belongs to a domain. Each lookup
 * opens its own PrincipalContext with those settings and passes the found UserPrincipal to the
 * private GetUserIdentity. That method rejects disabled or locked accounts and maps groups to an
 * AccessLevel and then a DataSourceUserPrivilege, returning null for None.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using Framework.Interfaces.DataSourceDrivers;
using Framework.Interfaces.Security;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using ValreNex.Configuration;

namespace Framework.Common.Security
{
    /// <summary>
    /// A general implementation inspired by System.DirectoryServices.AccountManagement.
    /// </summary>
    public class WindowsAuthentication : IWindowsAuthentication, IDisposable
    {
        #region Public Interface

        /// <summary>
        /// Construct the class from scratch. All data is assigned to the class.
        /// </summary>
        public WindowsAuthentication()
        {
            // Connection settings are fixed here for the life of the instance. The validation
            // options, the access-level group names and AuthenticationProvider re-read the
            // registry on each use instead.
            ContextType = GetContextType();
            Container = GetContainer();
            ContextOptions = GetContextOptionsForPrincipalContext();
            DomainOrMachineName = GetDomainOrMachineName();
            DomainConnectionUserName = GetDomainConnectionUserName();
            // The password is looked up only when a connection user name is configured. Otherwise
            // both values stay null and are passed as null to every PrincipalContext.
            if (DomainConnectionUserName != null)
            {
                // dispose of the current DomainConnectionPassword if it exists, it will be replaced with a new value
                if (DomainConnectionPassword != null)
                {
                    DomainConnectionPassword.Dispose();
                }
                // after that is done, we can compute a new value
                DomainConnectionPassword = GetDomainConnectionPassword();
            }
        }

        /// <summary>
        /// Gets or sets the context options.
        /// </summary>
        /// <value>The context options..</value>
        public ContextOptions ContextOptions { get; set; }

        /// <summary>
        /// Gets or sets the name of the domain or machine.
        /// </summary>
        /// <value>The name of the domain or machine..</value>
        public string DomainOrMachineName { get; set; }

        /// <summary>
        /// Gets or sets the name of the domain connection user.
        /// </summary>
        /// <value>The name of the domain connection user.</value>
        public string DomainConnectionUserName { get; set; }

        /// <summary>
        /// Gets or sets the domain connection password.
        /// </summary>
        /// <value>The domain connection password..</value>
        public SecureString DomainConnectionPassword { get; set; }

        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>The container..</value>
        private string Container { get; set; }

        /// <summary>
        /// Validates the supplied account credentials against the context.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">A secure string representation of the password.</param>
        /// <returns>
        /// A UserIdentity object corresponding to the validated user, null if the credentials are not validated.
        /// </returns>
        public bool ValidateCredentials(string userName, SecureString password)
        {
            // Gives true only when the password is accepted and the account also resolves to an
            // enabled, unlocked user with a privilege other than None. A correct password for an
            // account in none of the configured groups still gives false.
            return GetUserIdentityUsingAuthentication(userName, password) != null;
        }

        /// <summary>
        /// Gets the user identity.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public UserIdentity GetUserIdentityUsingAuthentication(string userName, SecureString password)
        {
            // A null password throws, while a null user name just gives null, so callers must
            // always pass a SecureString.
            if (password == null) { throw new ArgumentNullException("password"); }

            if (userName == null) { return null; }

            // Both the caller's password and the connection password become managed strings here,
            // because ValidateCredentials and the PrincipalContext constructor take plain strings.
            string unsecurePassword = ConvertToUnsecureString(password);

            using (var context = new PrincipalContext(ContextType,
                                                      DomainOrMachineName,
                                                      Container,
                                                      ContextOptions,
                                                      DomainConnectionUserName,
                                                      ConvertToUnsecureString(DomainConnectionPassword)))
            {
                UserIdentity identity = null;
                // Validation uses the options from GetContextOptionsForValidateCredentials, read
                // from the registry on each call, not the ContextOptions the context was opened
                // with. The account is looked up by name only after validation succeeds.
                if (context.ValidateCredentials(userName, unsecurePassword, GetContextOptionsForValidateCredentials()))
                {
                    UserPrincipal user = UserPrincipal.FindByIdentity(context, userName);
                    identity = GetUserIdentity(user);
                }

                if (identity != null && identity.UserPrivilege == DataSourceUserPrivilege.None)
                {
                    identity = null;
                }

                return identity;
            }
        }

        /// <summary>
        /// Gets the user identity.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns></returns>
        public UserIdentity GetUserIdentity(string userName)
        {
            if (userName == null) { return null; }

            // No password is checked here. The result reflects only whether the account exists, is
            // enabled and unlocked, and maps to a privilege.
            using (var context = new PrincipalContext(ContextType,
                                                      DomainOrMachineName,
                                                      Container,
                                                      ContextOptions,
                                                      DomainConnectionUserName,
                                                      ConvertToUnsecureString(DomainConnectionPassword)))
            {
                UserPrincipal user = UserPrincipal.FindByIdentity(context, userName);
                // Gives null alike for an unknown, disabled, locked or unprivileged account; no
                // exception tells these cases apart.
                UserIdentity identity = GetUserIdentity(user);

                if (identity != null && identity.UserPrivilege == DataSourceUserPrivilege.None)
                {
                    identity = null;
                }

                return identity;
            }
        }

        /// <summary>
        /// Gets the user identity by the user security id.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "See inline comment below")]
        public UserIdentity GetUserIdentityByUserId(string userId)
        {
            if (userId == null) { return null; }

            UserIdentity identity = null;
            try
            {
                using (var context = new PrincipalContext(ContextType,
                                                          DomainOrMachineName,
                                                          Container,
                                                          ContextOptions,
                                                          DomainConnectionUserName,
                                                          ConvertToUnsecureString(DomainConnectionPassword)))
                {
                    // Machine contexts search by security identifier and other contexts by GUID.
                    // This mirrors GetUserIdentity, which emits the GUID string when the principal
                    // has one and the SID otherwise.
                    UserPrincipal user = (ContextType == ContextType.Machine)
                                                ? UserPrincipal.FindByIdentity(context, IdentityType.Sid, userId)
                                                : UserPrincipal.FindByIdentity(context, IdentityType.Guid, userId);

                    identity = GetUserIdentity(user);

                    if (identity != null && identity.UserPrivilege == DataSourceUserPrivilege.None)
                    {
                        identity = null;
                    }
                }
            }
            catch
            {
                // Any failure, such as an id that is neither a valid GUID nor a SID or a directory
                // that cannot be reached, gives null instead of an exception.
                return null;
            }

            return identity;
        }

        /// <summary>
        /// Get all of the groups of which a user is a member.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <returns>The names of the user groups.</returns>
        public string[] GetGroupsUserIsMemberOf(string userName)
        {
            if (userName == null) { return null; }

            using (var context = new PrincipalContext(ContextType,
                                                      DomainOrMachineName,
                                                      Container,
                                                      ContextOptions,
                                                      DomainConnectionUserName,
                                                      ConvertToUnsecureString(DomainConnectionPassword)))
            {
                string[] groups = null;
                UserPrincipal user = UserPrincipal.FindByIdentity(context, userName);
                if (user != null)
                {
                    // Gives null for a null or unknown user. Otherwise it gives the names of the
                    // security groups GetAuthorizationGroups reports, which include groups reached
                    // through nesting.
                    groups = user.GetAuthorizationGroups().Select(g => g.Name).ToArray();
                }
                return groups;
            }
        }

        /// <summary>
        /// Gets the user identity of the current user.
        /// </summary>
        /// <returns></returns>
        public UserIdentity GetUserIdentityForCurrentUser()
        {
            string currentUserName = WindowsIdentity.GetCurrent()?.Name;
            if (currentUserName == null) { return null; }
            return GetUserIdentity(currentUserName);
        }

        /// <summary>
        /// Gets the name of the authentication type ("windows").
        /// </summary>
        /// <value>The name of the authentication type.</value>
        public string AuthenticationType
        {
            get { return WindowsAuthenticationType; }
        }

        /// <summary>
        /// Gets the name of the authentication provider (e.g. "localhost", or a domain name).
        /// </summary>
        /// <value>The name of the authentication provider.</value>
        public string AuthenticationProvider
        {
            // Re-reads the registry on each call instead of using DomainOrMachineName, so a
            // setting changed after construction shows here. "localhost" appears only when the
            // registry gives no name and the machine is in no domain.
            get { return GetDomainOrMachineName() ?? "localhost"; }
        }

        #endregion

        #region Definition Of Windows Privileges

        /// <summary>
        /// Gets the names of the Windows groups that determine what CYMEVIA privileges are implied to users in windows authentication scenarios.
        /// </summary>
        public ReadOnlyCollection<string> CymeviaSupervisorAccessLevelGroupNames
        {
            // Each of the five group-name properties re-reads its registry value on every access.
            // GetAccessLevel reads them in turn on each lookup.
            get { return ParseGroupNameFromRegistryValueToCollection(RegistryValuesSupervisorsGroupNames); }
        }

        /// <summary>
        /// Gets the names of the Windows groups that determine what CYMEVIA privileges are implied to users in windows authentication scenarios.
        /// </summary>
        public ReadOnlyCollection<string> CymeviaOperatorAccessLevelGroupNames
        {
            get { return ParseGroupNameFromRegistryValueToCollection(RegistryValuesOperatorsGroupNames); }
        }

        /// <summary>
        /// Gets the names of the Windows groups that determine what CYMEVIA privileges are implied to users in windows authentication scenarios.
        /// </summary>
        public ReadOnlyCollection<string> CymeviaControllerAccessLevelGroupNames
        {
            get { return ParseGroupNameFromRegistryValueToCollection(RegistryValuesControllersGroupNames); }
        }

        /// <summary>
        /// Gets the names of the Windows groups that determine what CYMEVIA privileges are implied to users in windows authentication scenarios.
        /// </summary>
        public ReadOnlyCollection<string> CymeviaUserAccessLevelGroupNames
        {
            get { return ParseGroupNameFromRegistryValueToCollection(RegistryValuesUsersGroupNames); }
        }

        /// <summary>
        /// Gets the names of the Windows groups that determine what CYMEVIA privileges are implied to users in windows authentication scenarios.
        /// </summary>
        public ReadOnlyCollection<string> CymeviaObserverAccessLevelGroupNames
        {
            get { return ParseGroupNameFromRegistryValueToCollection(RegistryValuesObserversGroupNames); }
        }

        #endregion

        #region Security Settings

        /// <summary>
        /// Gets a value indicating whether to use communications through the secure socket layer.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        public static bool UseSecureSocketLayer
        {
            get
            {
                try
                {
                    // Reads with false as the default, and any exception while reading also gives
                    // false, so SSL is added only when the value is set.
                    return new ProductRegistry().GetRegistryValue(RegistrySubKeySecurity, UseSecureSocketLayerOverrideKey, false);
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Converts a user name from the DOMAIN\UserName or UserName@DOMAIN form to a user name in the canonical LDAP form.
        /// </summary>
        /// <param name="userName">User name in the DOMAIN\UserName or UserName@DOMAIN form.</param>
        /// <returns>User name in the canonical LDAP form.</returns>
        public static string GetCanonicalNameFromWindowsNotation(string userName)
        {
            // Null, empty or blank names come back unchanged instead of throwing.
            if (string.IsNullOrWhiteSpace(userName)) { return userName; }

            if (userName.Contains(SlashSeparator))
            {
                string[] components = userName.Split(SlashSeparator);
                return LdapProtocol + components[0].ToLowerInvariant() + PathSeparator + components[1];
            }

            if (userName.Contains(AtSeparator))
            {
                string[] components = userName.Split(AtSeparator);
                return LdapProtocol + components[1].ToLowerInvariant() + PathSeparator + components[0];
            }

            throw new ArgumentException("The specified user name is not in a recognized format.");
        }

        #region Construction / Initialization Support

        /// <summary>
        /// Gets the context type.
        /// </summary>
        /// <value>The type of the context..</value>
        private ContextType ContextType { get; }

        /// <summary>
        /// Converts the user principal into a user identity object.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        private UserIdentity GetUserIdentity(UserPrincipal user)
        {
            // Shared by all three lookups. A null principal arrives when FindByIdentity matches no
            // account.
            if (user == null) { return null; }

            if (!IsUserValidAndActive(user)) { return null; }

            // Principals that have a GUID use it in hyphenated "D" form, which
            // GetUserIdentityByUserId can read back by GUID. Those without one, such as local
            // machine accounts, fall back to the SID string.
            string securityId = user.Guid?.ToString("D") ?? user.Sid.ToString();

            // AuthenticationProvider re-reads the registry here, so the provider name reflects the
            // current setting rather than the one the context was opened with.
            var identity = new UserIdentity(AuthenticationType, AuthenticationProvider, user.Name, securityId)
            {
                IsAuthenticated = true,
                AccessLevel = GetAccessLevel(user)
            };
            // Set after construction because the privilege is derived from AccessLevel, which the
            // initializer has just assigned.
            identity.UserPrivilege = GetDataSourceUserPrivilege(identity.AccessLevel);

            if (identity.UserPrivilege == DataSourceUserPrivilege.None) { identity = null; }

            return identity;
        }

        /// <summary>
        /// Checks levels in the fixed order Supervisor, Operator, Controller, User, Observer and
        /// returns the first one that matches, so the highest level wins.
        /// </summary>
        private AccessLevel GetAccessLevel(UserPrincipal user)
        {
            if (user == null) { return AccessLevel.None; }

            var userGroups = new HashSet<string>();
            // Directory and registry names are both upper-cased with the invariant culture, so
            // matching ignores case: registry "Plant Ops" matches directory group "PLANT OPS".
            foreach (string groupName in GetGroups(user)) { userGroups.Add(groupName.ToUpperInvariant()); }

            foreach (string nameOfGroupIdentifyingSupervisors in CymeviaSupervisorAccessLevelGroupNames)
            {
                if (userGroups.Contains(nameOfGroupIdentifyingSupervisors.ToUpperInvariant())) { return AccessLevel.Supervisor; }
            }

            foreach (string nameOfGroupIdentifyingOperators in CymeviaOperatorAccessLevelGroupNames)
            {
                if (userGroups.Contains(nameOfGroupIdentifyingOperators.ToUpperInvariant())) { return AccessLevel.Operator; }
            }

            foreach (string nameOfGroupIdentifyingControllers in CymeviaControllerAccessLevelGroupNames)
            {
                if (userGroups.Contains(nameOfGroupIdentifyingControllers.ToUpperInvariant())) { return AccessLevel.Controller; }
            }

            foreach (string nameOfGroupIdentifyingUsers in CymeviaUserAccessLevelGroupNames)
            {
                if (userGroups.Contains(nameOfGroupIdentifyingUsers.ToUpperInvariant())) { return AccessLevel.User; }
            }

            foreach (string nameOfGroupIdentifyingObservers in CymeviaObserverAccessLevelGroupNames)
            {
                if (userGroups.Contains(nameOfGroupIdentifyingObservers.ToUpperInvariant())) { return AccessLevel.Observer; }
            }

            // Example: a user in groups configured for both Operator and Observer gets Operator,
            // and then PowerUser. A user in no configured group gets None, and GetUserIdentity
            // then returns null.
            return AccessLevel.None;
        }

        /// <summary>
        /// Operator and Controller both map to PowerUser, so the data-source privilege does not
        /// tell them apart. Anything else, including None, maps to None.
        /// </summary>
        private static DataSourceUserPrivilege GetDataSourceUserPrivilege(AccessLevel accessLevel)
        {
            switch (accessLevel)
            {
                case AccessLevel.Supervisor: return DataSourceUserPrivilege.Administrator;
                case AccessLevel.Operator: return DataSourceUserPrivilege.PowerUser;
                case AccessLevel.Controller: return DataSourceUserPrivilege.PowerUser;
                case AccessLevel.User: return DataSourceUserPrivilege.ReadWriteUser;
                case AccessLevel.Observer: return DataSourceUserPrivilege.ReadOnlyUser;
                default: return DataSourceUserPrivilege.None;
            }
        }

        private static bool IsUserValidAndActive(UserPrincipal user)
        {
            // Enabled is nullable, and an unknown value counts as not enabled, so such accounts
            // are rejected along with disabled and locked-out ones.
            return (user != null && user.Enabled.HasValue && user.Enabled.Value && (user.IsAccountLockedOut() == false));
        }

        private static string ConvertToUnsecureString(SecureString secureString)
        {
            if (secureString == null) { return null; }

            // Starts at IntPtr.Zero so the pointer passed to ZeroFreeGlobalAllocUnicode in finally
            // is defined even if the copy throws.
            IntPtr valuePointer = IntPtr.Zero;
            try
            {
                // The secure contents are decrypted into an unmanaged Unicode buffer and copied
                // into a managed string. The buffer is then zeroed and freed in finally, so only
                // the returned string keeps the plain text.
                valuePointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(valuePointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePointer);
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This is a private method, and it is up to the caller to dispose correctly.")]
        private static SecureString ConvertToSecureString(string insecureString)
        {
            // Null maps to null, so GetDomainConnectionPassword can yield null when nothing is
            // configured.
            if (insecureString == null) { return null; }

            var password = new SecureString();
            foreach (char c in insecureString)
            {
                password.AppendChar(c);
            }

            // The result is read-only and owned by the caller. This class keeps it in
            // DomainConnectionPassword and disposes it in Dispose.
            password.MakeReadOnly();
            return password;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The list of expected exceptions is unknown.")]
        private static ReadOnlyCollection<string> ParseGroupNameFromRegistryValueToCollection(string nameOfRegistryValue)
        {
            string[] groupNames = new string[0];

            try
            {
                // The value holds names separated by '|'. Empty entries are dropped and each name
                // is trimmed, so "Admins | Site Leads||" gives "Admins" and "Site Leads". A
                // missing, blank or unreadable value gives an empty collection, which matches no
                // group.
                string groupNameEntryFromRegistryKey = new ProductRegistry().GetRegistryValue(RegistrySubKeySecurity, nameOfRegistryValue, string.Empty);
                if (!string.IsNullOrWhiteSpace(groupNameEntryFromRegistryKey))
                {
                    groupNames = groupNameEntryFromRegistryKey.Split(new[] { BarSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(name => name.Trim()).ToArray();
                }
            }
            catch
            {
                groupNames = new string[0];
            }

            // The collection wraps a fresh copy of the array, so callers cannot change it.
            return new ReadOnlyCollection<string>(groupNames.ToArray());
        }

        /// <summary>
        /// Computed once when the type is initialized. Null means the machine is in no domain, and
        /// that drives the defaults for context type, context options and domain name.
        /// </summary>
        private static readonly string s_NameOfDomainOfCurrentMachine = WindowsAuthenticationUtilities.GetActiveDirectoryNameOfCurrentMachine();

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        private static ContextType GetContextType()
        {
            // A domain-joined machine defaults to ContextType.Domain and any other to Machine. A
            // registry integer, when present, replaces that default.
            ContextType defaultContextType = s_NameOfDomainOfCurrentMachine == null ? ContextType.Machine : ContextType.Domain;
            try
            {
                return (ContextType)new ProductRegistry().GetRegistryValue(RegistrySubKeySecurity, ContextTypeOverrideKey, (int)defaultContextType);
            }
            catch
            {
                return defaultContextType;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        private static string GetContainer()
        {
            try
            {
                string container = new ProductRegistry().GetRegistryValue<string>(RegistrySubKeySecurity, ContainerOverrideKey, null);
                // Blank values become null, so PrincipalContext receives no container rather than
                // an empty string.
                return string.IsNullOrWhiteSpace(container) ? null : container;
            }
            catch
            {
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        private static string GetDomainOrMachineName()
        {
            try
            {
                // The registry setting wins. A missing, blank or unreadable one falls back to the
                // machine's domain, which may itself be null.
                string domainNameOrMachineName = new ProductRegistry().GetRegistryValue(RegistrySubKeySecurity, DomainNameOrMachineNameOverrideKey, s_NameOfDomainOfCurrentMachine);
                return string.IsNullOrWhiteSpace(domainNameOrMachineName) ? s_NameOfDomainOfCurrentMachine : domainNameOrMachineName;
            }
            catch
            {
                return s_NameOfDomainOfCurrentMachine;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        private static string GetDomainConnectionUserName()
        {
            try
            {
                string domainConnectionUserName = new ProductRegistry().GetRegistryValue<string>(RegistrySubKeySecurity, DomainConnectionUserNameOverride, null);
                // Blank counts as unset, so the constructor then skips the password lookup.
                return string.IsNullOrWhiteSpace(domainConnectionUserName) ? null : domainConnectionUserName;
            }
            catch
            {
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        private static SecureString GetDomainConnectionPassword()
        {
            try
            {
                // Read as a plain string and converted at once to a read-only SecureString. Blank
                // values and failed reads give null.
                string decodedPassword = new ProductRegistry().GetRegistryValue<string>(RegistrySubKeySecurity, DomainConnectionPasswordOverride, null);
                decodedPassword = string.IsNullOrWhiteSpace(decodedPassword) ? null : decodedPassword;

                return ConvertToSecureString(decodedPassword);
            }
            catch
            {
                return ConvertToSecureString(null);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        private static ContextOptions GetContextOptionsForPrincipalContext()
        {
            // A domain-joined machine adds signing and sealing to Negotiate; without a domain only
            // Negotiate is used. SSL is added when enabled, so no domain with SSL on gives
            // Negotiate | SecureSocketLayer.
            ContextOptions defaultContextOptions = ContextOptions.Negotiate | ContextOptions.Signing | ContextOptions.Sealing;

            if (s_NameOfDomainOfCurrentMachine == null)
            {
                defaultContextOptions = ContextOptions.Negotiate;
            }

            if (UseSecureSocketLayer)
            {
                defaultContextOptions |= ContextOptions.SecureSocketLayer;
            }

            try
            {
                // A registry integer replaces the whole computed flag set rather than adding to
                // it, so it must include every option wanted.
                return (ContextOptions)new ProductRegistry().GetRegistryValue(RegistrySubKeySecurity, ContextOptionsOverrideKey, (int)defaultContextOptions);
            }
            catch
            {
                return defaultContextOptions;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We really want a fail-free way of checking the registry.")]
        private static ContextOptions GetContextOptionsForValidateCredentials()
        {
            // Credential validation starts from Negotiate alone, plus SSL when enabled, whether or
            // not the machine is in a domain. It is recomputed on every authentication call.
            ContextOptions defaultContextOptions = ContextOptions.Negotiate;

            if (UseSecureSocketLayer)
            {
                defaultContextOptions |= ContextOptions.SecureSocketLayer;
            }

            try
            {
                return (ContextOptions)new ProductRegistry().GetRegistryValue((RegistrySubKeySecurity), ValidateCredentialsContextOptionsOverrideKey, (int)defaultContextOptions);
            }
            catch
            {
                return defaultContextOptions;
            }
        }

        /// <summary>
        /// Collects the non-blank names of the user's authorization groups for GetAccessLevel.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<string> GetGroups(UserPrincipal userPrincipal)
        {
            var groups = new System.Collections.Generic.List<string>();

            // The result is enumerated lazily, so resolution errors surface during the foreach and
            // not on this call.
            PrincipalSearchResult<Principal> searchResult = userPrincipal.GetAuthorizationGroups();

            try
            {
                foreach (Principal principal in searchResult)
                {
                    if (!string.IsNullOrWhiteSpace(principal?.Name))
                    {
                        groups.Add(principal.Name);
                    }
                }
            }
            catch (NoMatchingPrincipalException)
            {
                // Discards the partial list before enumerating again, so groups from the first
                // pass are not added twice. Principals that cannot be resolved are skipped.
                groups.Clear();
                // Each step is wrapped on its own, so a failure ends only that iteration. The loop
                // stops only when MoveNext returns false.
                using (IEnumerator<Principal> enumerator = searchResult.GetEnumerator())
                {
                    while (true)
                    {
                        try
                        {
                            if (!enumerator.MoveNext()) { break; }
                            Principal principal = enumerator.Current;
                            if (!string.IsNullOrWhiteSpace(principal?.Name))
                            {
                                groups.Add(principal.Name);
                            }
                        }
                        catch (NoMatchingPrincipalException)
                        {
                        }
                    }
                }
            }

            return groups;
        }

        #endregion

        #region Disposability support

        /// <summary>
        /// Performs the actual work of cleaning up unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the actual work of cleaning up unmanaged resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated calls no-ops, so the password is disposed at most
            // once.
            if (_disposed) return;

            if (disposing)
            {
                // The lookup methods convert DomainConnectionPassword on every call, and a
                // disposed SecureString throws ObjectDisposedException, so the instance should not
                // be used after Dispose.
                if (DomainConnectionPassword != null)
                {
                    DomainConnectionPassword.Dispose();
                }
            }

            _disposed = true;
        }

        private bool _disposed;

        #endregion

        #region String literals

        /// <summary>
        /// Names of values under the "Security" registry subkey. Each overrides one connection
        /// setting, read at construction or, for the validation options and SSL flag, when they are
        /// computed.
        /// </summary>
        private const string ContextTypeOverrideKey = "ContextType";
        private const string ContainerOverrideKey = "TopLevelContainer";
        private const string ContextOptionsOverrideKey = "ContextOptions";
        private const string ValidateCredentialsContextOptionsOverrideKey = "ContextOptionsForValidateCredentials";
        private const string UseSecureSocketLayerOverrideKey = "UseSecureSocketLayer";
        private const string DomainNameOrMachineNameOverrideKey = "DomainNameOrMachineName";

        private const string DomainConnectionUserNameOverride = "DomainConnectionUserName";
        private const string DomainConnectionPasswordOverride = "DomainConnectionPassword";

        /// <summary>
        /// Gets the type of authentication corresponding to the <see cref="WindowsAuthentication"/> implementation.
        /// </summary>
        /// <value>The type of authentication.</value>
        public const string WindowsAuthenticationType = "windows";
        /// <summary>
        /// Separators used by GetCanonicalNameFromWindowsNotation and by the group-name parser.
        /// </summary>
        private const char SlashSeparator = '\\';
        private const string PathSeparator = "/";
        private const char AtSeparator = '@';
        private const char BarSeparator = '|';
        private const string LdapProtocol = @"windows://";
        private const string RegistrySubKeySecurity = "Security";

        /// <summary>
        /// Registry values holding '|'-separated group names for each access level, read by the
        /// five group-name properties.
        /// </summary>
        private const string RegistryValuesSupervisorsGroupNames = "SupervisorsGroupNames";
        private const string RegistryValuesOperatorsGroupNames = "OperatorsGroupNames";
        private const string RegistryValuesControllersGroupNames = "ControllersGroupNames";
        private const string RegistryValuesUsersGroupNames = "UsersGroupNames";
        private const string RegistryValuesObserversGroupNames = "ObserversGroupNames";
        #endregion
    }
}
