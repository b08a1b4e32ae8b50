/*
 * User and credential operations; the password check also returns the matching canonical user name
 * through its out parameter.
 */
namespace ConfigurationManager.Business.Cymevia.Common.Services
{
    public interface IUserAccess : ICymeviaService
    {
        #region Methods

        /// <summary>
        /// Like IDatabaseAccess, this interface has its own connection-string setter.
        /// </summary>
        void SetConnectionString(string connectionString);

        bool PasswordIsValidForUsername(string userName, string password, out string canonicalUsername);

        bool IsIonUserSupervisor(string userName);

        string FindUserId(string userName);

        string GetPassword(string decryptKey);

        bool ExportEncryptionKeyToFile(string fileName);
        #endregion Methods
    }
}
