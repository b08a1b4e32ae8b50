using System.Configuration;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// Message types class.
    /// </summary>
    public class StaticMessageTypes
    {

        /// <summary>
        /// Caption text message type.
        /// </summary>
        public const string CaptionTextMessage = "CaptionTextMessage";
        /// <summary>
        /// Message string representing ArchiveLoadedAndUnSaved.
        /// </summary>
        public const string ArchiveLoadedAndUnSaved = "ArchiveLoadedAndUnSaved";
        /// <summary>
        /// Message string representing UnsavedNotePresent.
        /// </summary>
        public const string UnsavedNotePresent = "UnsavedNotePresent";
        /// <summary>
        /// Property for CurrentOperationText.
        /// </summary>
        public const string CurrentOperationText = "CurrentOperation";

        /// <summary>
        /// Read from app settings on every access. Returns null when the ArchivesFolder key is
        /// missing. Unlike the constants, this cannot be used in switch cases.
        /// </summary>
        public static string Archives
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["ArchivesFolder"];
            }
        }

        public const string Configuration = "Configuration";
    }
}
