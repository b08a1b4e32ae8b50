/*
 * Acts as an IPrincipal built on a UserIdentity, adding lists of role and privilege names. The
 * identity, name, id and ToString all read through the UserIdentity property, so it must be
 * assigned before they are used. The role and privilege lists are copied when assigned and are
 * handed out only as read-only views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;

namespace Framework.Interfaces.Security
{
    /// <summary>
    /// DEPRECATED, Use [UserAuthorization and UserIdentity] instead. Defines the user properties used for security.
    /// </summary>
    [Serializable]
    public sealed class UserAuthorization : IPrincipal
    {
        /// <summary>
        /// DEPRECATED, Use UserIdentity.CanonicalUserName instead.
        /// </summary>
        [Obsolete("Use the Id property from the UserIdentity property instead.")]
        public string Id
        {
            // Throws NullReferenceException when UserIdentity has not been set, as do the UserName
            // getter and ToString.
            get { return this.UserIdentity.CanonicalUserName; }
        }

        /// <summary>
        /// DEPRECATED, Use UserIdentity.UserName instead.
        /// </summary>
        [Obsolete("Use the UserName property from the UserIdentity property instead.")]
        public string UserName
        {
            get
            {
                return this.UserIdentity.UserName;
            }

            set
            {
                // Unlike the getter, a missing identity turns this assignment into a silent no-op.
                if (this.UserIdentity != null)
                {
                    this.UserIdentity.UserName = value;
                }
            }
        }

        private List<string> _roles;

        /// <summary>
        /// Gets or sets the user roles.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ICollection<string> Roles
        {
            get
            {
                if (_roles == null)
                {
                    _roles = new List<string>();
                }
                // The wrapper views the current list, so Add or Remove through it throws
                // NotSupportedException; replace the whole set through the setter instead.
                return new ReadOnlyCollection<string>(_roles);
            }

            set
            {
                // Copies the input, so later changes to the caller's collection are not seen; a
                // null value makes the List constructor throw ArgumentNullException.
                _roles = new List<string>(value);
            }
        }

        private List<string> _privileges;

        /// <summary>
        /// Gets or sets the user privileges.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ICollection<string> Privileges
        {
            get
            {
                if (_privileges == null)
                {
                    _privileges = new List<string>();
                }
                return new ReadOnlyCollection<string>(_privileges);
            }

            set
            {
                _privileges = new List<string>(value);
            }
        }
        public bool IsInRole(string role)
        {
            // Exact, case-sensitive match using the default string equality of the list.
            return Roles.Contains(role);
        }

        public IIdentity Identity
        {
            get
            {
                return UserIdentity;
            }
        }

        public override string ToString()
        {
            return string.Format("User Id:{0}; Name:{1};", this.UserIdentity.CanonicalUserName, this.UserIdentity.UserName);
        }

        public UserIdentity UserIdentity { get; set; }
    }
}
