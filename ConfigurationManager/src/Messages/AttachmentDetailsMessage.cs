/*
 * A message holding a single archive path string.
 */
namespace ConfigurationManager.Messages
{
    public class AttachmentDetailsMessage
    {
        public string ArchivePath { get; set; }
    }
}
