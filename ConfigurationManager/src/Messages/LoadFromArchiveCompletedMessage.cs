/*
 * A message pairing a loaded archive's path with an attachment path.
 */
namespace ConfigurationManager.Messages
{
    public class LoadFromArchiveCompletedMessage
    {
        public string LoadedArchivePath { get; set; }

        public string AttachmentPath { get; set; }
    }
}
