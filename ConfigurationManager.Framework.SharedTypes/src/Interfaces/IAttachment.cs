/*
 * Declares attachment handling for an archive: adding, removing, extracting and zipping
 * attachments, and reading the archive size.
 */
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Framework.SharedTypes.Interfaces
{
    public interface IAttachment
    {
        bool AddAttachments(Component component);
        /// <summary>
        /// An attachment to remove is named by both its name and its size.
        /// </summary>
        bool RemoveAttachment(string attachmentName, long attachmentSize, Component component);
        string ExtractAttachment(string attachmentName, string extractDirectory);
        void AddAttachmentToArchiveDirectory(string archiveDirectory, List<string> attachments, Component attachmentComponent);
        void DownloadAllAttachments(List<string> attachmentPaths, string zipfilename);
        long GetArchiveSize();
    }
}
