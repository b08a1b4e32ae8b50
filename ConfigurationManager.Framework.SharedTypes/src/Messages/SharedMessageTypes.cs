using System.Configuration;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// Message types class.
    /// </summary>
    public static class SharedMessageTypes
    {
        #region Public Properties

        /// <summary>
        /// Authenticate user message type.
        /// </summary>
        public static readonly string AuthenticateMessageType = "AuthenticateUser";

        /// <summary>
        /// Compression password message type.
        /// </summary>
        public static readonly string CompressionPassword = "CompressionPassword";

        /// <summary>
        /// Archive progress update message type.
        /// </summary>
        public static readonly string UpdateArchiveProgress = "UpdateArchiveProgress";

        /// <summary>
        /// Import notes from removable media response.
        /// </summary>
        public static readonly string ImportNotesCollection = "ImportNotesCollection";

        /// <summary>
        /// Cancel write to system prompt.
        /// </summary>
        public static readonly string CancelWriteToSystem = "CancelWriteToSystem";

        /// <summary>
        /// Total attachment size message type.
        /// </summary>
        public static readonly string GetAllAttachmentSize = "GetAllAttachmentSize";

        /// <summary>
        /// Archive DB selection response.
        /// </summary>
        public static readonly string GetSelectedArchiveDatabases = "GetSelectedArchiveDatabases";

        /// <summary>
        /// Analyze online records response.
        /// </summary>
        public static readonly string GetAnalyzedUpgradeData = "GetAnalyzedUpgradeData";

        /// <summary>
        /// Attachment information response.
        /// </summary>
        public static readonly string GetAttachments = "GetAttachments";

        /// <summary>
        /// Notes information response.
        /// </summary>
        public static readonly string GetNotes = "GetNotes";

        /// <summary>
        /// Save to archive options response.
        /// </summary>
        public static readonly string GetSaveToArchiveOptions = "GetSaveToArchiveOptions";

        /// <summary>
        /// UiStateChanged message type.
        /// </summary>
        public static readonly string UiStateChanged = "UiStateChanged";

        /// <summary>
        /// Space availability message.
        /// </summary>
        public static readonly string GetDiskConsumptionInBytesForDatabasesToBeSaved = "GetDiskConsumptionInBytesForDatabasesToBeSaved";

        /// <summary>
        /// Component collection update message.
        /// </summary>
        public static readonly string ComponentCollectionUpdate = "ComponentCollectionUpdate";
        #endregion Public Properties
    }
}
