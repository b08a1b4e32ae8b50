namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// ControllerMessage class.
    /// </summary>
    public class ControllerMessage
    {
        #region Public Properties

        /// <summary>
        /// Title property.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Message property.
        /// </summary>
        public string Message { get; set; }

        #endregion Public Properties
    }
}
