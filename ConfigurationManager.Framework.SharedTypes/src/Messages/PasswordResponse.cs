namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// PasswordResponse class.
    /// </summary>
    public class PasswordResponse
    {
        #region Public Properties

        /// <summary>
        /// Password property.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Property for indicating user intend to skip password protection.
        /// </summary>
        public bool SkipPasswordProtection { get; set; }

        /// <summary>
        /// Property for indicating user intend to cancel operation.
        /// </summary>
        public bool CancelOperation { get; set; }

        #endregion Public Properties
    }
}
