/*
 * Holds the Attachments tab's resource keys as string constants instead of literals; as const
 * fields their values are compiled into every caller, so changing a key here takes effect only
 * where the callers are rebuilt.
 */
namespace ConfigurationManager.Localization
{
    /// <summary>
    /// Resource keys looked up by the Attachments tab; each value is the key's own name.
    /// </summary>
    public static class ResXKeyConstants
    {
        /// <summary>
        /// Only the key text is stored, so a key with no entry in the resources is not caught here
        /// and shows up only when it is looked up.
        /// </summary>
        public const string ARCHIVE_GRID_DEFAULTTEXT_ATTACHMENTS = "ARCHIVE_GRID_DEFAULTTEXT_ATTACHMENTS";
        public const string ATTACHMENTUC_ARCHIVE_SELECT = "ATTACHMENTUC_ARCHIVE_SELECT";
        public const string ATTACHMENTUC_DELETE = "ATTACHMENTUC_DELETE";
        public const string ATTACHMENTUC_SELECT = "ATTACHMENTUC_SELECT";
        public const string ATTACHMENT_DUPLICATEFILE_ERROR = "ATTACHMENT_DUPLICATEFILE_ERROR";
        public const string ATTACHMENT_ERROR = "ATTACHMENT_ERROR";
        public const string BUSYINDICATORUC_MESSAGE = "BUSYINDICATORUC_MESSAGE";
        public const string LOG_ATTACHMENT_ADDED = "LOG_ATTACHMENT_ADDED";
        public const string LOG_ATTACHMENT_REMOVED = "LOG_ATTACHMENT_REMOVED";
        public const string TEXT_ATTACHMENT = "TEXT_ATTACHMENT";
        public const string TEXT_ATTACHMENT_CNFRM_DELETE = "TEXT_ATTACHMENT_CNFRM_DELETE";
        public const string TEXT_CANCEL = "TEXT_CANCEL";
        public const string TEXT_CONFIRMATION_DELETE = "TEXT_CONFIRMATION_DELETE";
        public const string TITLE_TEXT_ATTACHMENT_ERROR = "TITLE_TEXT_ATTACHMENT_ERROR";
    }
}
