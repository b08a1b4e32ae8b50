using System.Security;
using System.Text;
using Framework.Interfaces.Security;
using ValreNex.Security.Cryptography.Hash;
using ValreNex.Security.UserManager.Data;
using Xunit;

namespace ConfigurationManager.Tests.Security
{
    /// <summary>
    /// 015 role rule and 006 password storage, as the program's user checks rely on them.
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

        [Fact]
        public void EncryptedPassphrase_SurvivesThePasswordColumnAndValidatesOnlyItsPassword()
        {
            // IoneUserData stores the passphrase as a string and turns it back into bytes with the
            // same encoding before it checks a password.
            string stored = IoneUserData.GetEncryptedPassphrase("S3cret!é");
            byte[] bytes = Encoding.GetEncoding(IoneUserData.c_EncryptionEncoding).GetBytes(stored);

            Assert.True(SaltedHashProvider.DecryptAndValidate(Secure("S3cret!é"), bytes, IoneUserData.c_EncryptionPurpose));
            Assert.False(SaltedHashProvider.DecryptAndValidate(Secure("S3cret!e"), bytes, IoneUserData.c_EncryptionPurpose));
        }

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text) { secure.AppendChar(c); }
            return secure;
        }
    }
}
