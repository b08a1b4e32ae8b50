/*
 * Checks that IsAdministrator finds the exact role name Administrator at any position in Roles,
 * while a lower-case variant doesn't count.
 */
using Framework.Interfaces.Security;
using Xunit;

namespace ConfigurationManager.Tests.Security
{
    /// <summary>
    /// 015 role rule that the program's user checks rely on.
    /// </summary>
    public class UserSecurityTests
    {
        [Fact]
        public void IsAdministrator_MatchesThePrivilegeNameExactly()
        {
            var administrator = new UserAuthorization { Roles = new[] { "PowerUser", "Administrator" } };
            var other = new UserAuthorization { Roles = new[] { "administrator", "PowerUser" } };

            Assert.True(administrator.IsAdministrator());
            Assert.False(other.IsAdministrator());
        }
    }
}
