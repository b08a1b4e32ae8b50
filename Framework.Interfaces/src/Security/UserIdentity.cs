using System;
using System.Security.Principal;

namespace Framework.Interfaces.Security
{
    /// <summary>
    /// Represents a user identity in the Historian that determines who a user is and how they logged in.
    /// </summary>
    [Serializable]
    public class UserIdentity : IIdentity
    {
        /// <summary>
        /// String used to divide the canonical user name from the first part and the second parts.
        /// </summary>
        public const string FirstParameterDivider = "://";
        /// <summary>
        /// String used to divide the canonical user name from the second and the third parts.
        /// </summary>
        public const string SecondParameterDivider = "/";
        /// <summary>
        /// The name of the type of users that fall into the built in database
        /// </summary>
        public const string BuiltInAuthenticationType = "internal";
        /// <summary>
        /// The name of hte data source used internally for user management
        /// </summary>
        public const string BuiltInAuthenticationProvider = "database";

        /// <summary>
        /// Empty constructor so that default instances may be created.
        /// </summary>
        public UserIdentity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserIdentity"/> class with given sub properties.
        /// </summary>
        /// <param name="authenticationType">The type under which the user was logged in</param>
        /// <param name="authenticationProvider">The provider which authenticated the user</param>
        /// <param name="userName">The displayable name of the user when it comes to database interaction</param>
        /// <param name="userId">The user ID required in the historian</param>
        public UserIdentity(string authenticationType, string authenticationProvider, string userName, string userId)
        {
            // All four null checks run before any whitespace check, so a null later argument wins
            // over a blank earlier one. Values are stored as given; case is folded only when the
            // canonical name is built.
            if (authenticationType == null)
            {
                throw new ArgumentNullException("authenticationType");
            }
            if (authenticationProvider == null)
            {
                throw new ArgumentNullException("authenticationProvider");
            }
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }
            if (string.IsNullOrWhiteSpace(authenticationType))
            {
                throw new ArgumentException("Value must be non-whitespace.", "authenticationType");
            }
            if (string.IsNullOrWhiteSpace(authenticationProvider))
            {
                throw new ArgumentException("Value must be non-whitespace.", "authenticationProvider");
            }
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new ArgumentException("Value must be non-whitespace.", "userName");
            }
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentException("Value must be non-whitespace.", "userId");
            }

            AuthenticationType = authenticationType;
            AuthenticationProvider = authenticationProvider;
            UserName = userName;
            UserId = userId;
        }

        /// <summary>
        /// Creates a <see cref="UserIdentity"/> from a canonical user name.
        /// </summary>
        /// <param name="canonicalUserName">The canonical user name to parse into pieces and form the identity</param>
        public UserIdentity(string canonicalUserName)
        {
            string authenticationType, authenticationProvider, userName;
            // UserId is left null and IsAuthenticated false. Type and provider come back
            // lower-cased, and the user name keeps its case.
            if (ParseCanonicalUserName(canonicalUserName, out authenticationType, out authenticationProvider, out userName))
            {
                AuthenticationType = authenticationType;
                AuthenticationProvider = authenticationProvider;
                UserName = userName;
            }
            else
            {
                throw new ArgumentException("The provided canonical user name was not in a valid form. It must take the form: \"type://provider/userName\"", "canonicalUserName");
            }
        }

        /// <summary>
        /// Gets a value indicating whether a string is a valid user name canonical name.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns> True if the value is a valid canonical user name.</returns>
        public static bool IsStringAValidCanonicalName(string value)
        {
            string authenticationType, authenticationProvider, userName;
            // Same parse as the constructor, but it reports failure instead of throwing.
            return ParseCanonicalUserName(value, out authenticationType, out authenticationProvider, out userName);
        }

        /// <summary>
        /// Gets the name of the current user.
        /// </summary>
        public string Name
        {
            get
            {
                // Same value as CanonicalUserName, so it is empty while the identity is
                // incomplete.
                return CanonicalUserName;
            }
        }

        public bool IsAuthenticated { get; set; }

        /// <summary>
        /// Gets the type of authentication.
        /// </summary>
        public string AuthenticationType { get; set; }

        /// <summary>
        /// Gets the Data Source driver name (i.e. "internal" or "ActiveDirectory")
        /// </summary>
        public string AuthenticationProvider { get; set; }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets the user ID.
        /// </summary>
        public string UserId { get; set; }

        
        /// <summary>
        /// Gets the canonical user name used to name this user for this instance
        /// </summary>
        public string CanonicalUserName
        {
            get
            {
                // Blank parts give an empty name here rather than the exceptions
                // GetCanonicalIdentifier would throw.
                if (string.IsNullOrWhiteSpace(AuthenticationType) || string.IsNullOrWhiteSpace(AuthenticationProvider) || string.IsNullOrWhiteSpace(UserName))
                {
                    return string.Empty;
                }
                else
                {
                    return GetCanonicalIdentifier(AuthenticationType, AuthenticationProvider, UserName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Framework.Interfaces.DataSourceDrivers.DataSourceUserPrivilege"/> of the user.
        /// </summary>
        public Framework.Interfaces.DataSourceDrivers.DataSourceUserPrivilege UserPrivilege { get; set; }

        public AccessLevel AccessLevel { get; set; }

        /// <summary>
        /// Gets a suitable canonical identifier from the given authentication type, authentication provider, and user name.
        /// </summary>
        /// <param name="authenticationType">The type of authentication used by the user.</param>
        /// <param name="authenticationProvider">The provider of authentication used by the user.</param>
        /// <param name="userName">The username of the identity.</param>
        /// <returns>The canonical user identifier.</returns>
        public static string GetCanonicalIdentifier(string authenticationType, string authenticationProvider, string userName)
        {
            if (authenticationType == null)
            {
                throw new ArgumentNullException("authenticationType");
            }
            if (authenticationProvider == null)
            {
                throw new ArgumentNullException("authenticationProvider");
            }
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            if (string.IsNullOrWhiteSpace(authenticationType))
            {
                throw new ArgumentException("Value must be non-whitespace.", "authenticationType");
            }
            if (string.IsNullOrWhiteSpace(authenticationProvider))
            {
                throw new ArgumentException("Value must be non-whitespace.", "authenticationProvider");
            }
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new ArgumentException("Value must be non-whitespace.", "userName");
            }

            string result = authenticationType.ToLowerInvariant() + UserIdentity.FirstParameterDivider.ToLowerInvariant()
                + authenticationProvider.ToLowerInvariant() + UserIdentity.SecondParameterDivider.ToLowerInvariant()
                + userName;
            return result;
        }

        /// <summary>
        /// Gets the user name portion of a user name possibly given as canonical.
        /// </summary>
        /// <param name="canonicalUserName">The name of the user.</param>
        /// <returns> The user name with the canonical sections removed.</returns>
        public static string GetUserName(string canonicalUserName)
        {
            try
            {
                // Returns the input unchanged, null included, when it isn't canonical; the failure
                // is caught as the constructor's ArgumentException.
                var theIdentity = new UserIdentity(canonicalUserName);
                return theIdentity.UserName;
            }
            catch (ArgumentException)
            {
                return canonicalUserName;
            }
        }

        private static bool ParseCanonicalUserName(string canonicalUserName, out string authenticationType, out string authenticationProvider, out string userName)
        {
            authenticationType = null;
            authenticationProvider = null;
            userName = null;

            // The out values stay null on every failure path.
            if (canonicalUserName == null)
            {
                return false;
            }

            var hasValidValue = false;
            // Whitespace around the whole string is dropped before splitting; whitespace inside
            // the parts is kept.
            canonicalUserName = canonicalUserName.Trim();
            var nameProviderDividerLocation = canonicalUserName.IndexOf(FirstParameterDivider, StringComparison.InvariantCultureIgnoreCase);
            if (nameProviderDividerLocation >= 0)
            {
                var localAuthenticationType = canonicalUserName.Substring(0, nameProviderDividerLocation).ToLowerInvariant();

                // Find the second divider
                var secondParamStartingIndex = localAuthenticationType.Length + FirstParameterDivider.Length;
                // This index equals the divider index plus 3, since invariant lower-casing keeps
                // the type's length.
                var rest = canonicalUserName.Substring(secondParamStartingIndex);
                var providerUserDividerIndex = rest.IndexOf(SecondParameterDivider, StringComparison.CurrentCultureIgnoreCase);
                if (providerUserDividerIndex >= 0)
                {
                    var localProvider = rest.Substring(0, providerUserDividerIndex).ToLowerInvariant();
                    var localUserName = rest.Substring(localProvider.Length + SecondParameterDivider.Length);

                    if (!String.IsNullOrWhiteSpace(localAuthenticationType) &&
                        !String.IsNullOrWhiteSpace(localProvider) &&
                        !String.IsNullOrWhiteSpace(localUserName))
                    {
                        hasValidValue = true;
                        authenticationType = localAuthenticationType;
                        authenticationProvider = localProvider;
                        userName = localUserName;
                    }
                }
            }
            return hasValidValue;
        }
    }
}
