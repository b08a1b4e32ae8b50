namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// User credentials class.
    /// </summary>
    public class UserCredentialsMessage
    {
        #region Public Properties

        /// <summary>
        /// UserName property.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password proeprty.
        /// </summary>
        public string Password { get; set; }

        #endregion Public Properties
    }
}
