/*
 * Forwards every attachment operation to an implementation named in the BusinessClasses jobs file
 * under the product name "Attachment". Each method builds a fresh EntityJobManager. That manager
 * reads the file, loads the type given by the product's namespace attribute through reflection and
 * constructs it from the namespace and name strings. The call and its arguments then pass through
 * unchanged, and any result comes back as is. No state is kept here between calls, and every
 * lookup failure surfaces as an exception from EntityJobManager.
 */
using System.Collections.Generic;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;

namespace ConfigurationManager.Business.Core
{
    public class AttachmentManager : IAttachment
    {
        public void AddAttachmentToArchiveDirectory(string archiveDirectory, List<string> attachments, Component attachmentComponent)
        {
            // A new implementation instance is created per call, so anything it keeps internally
            // does not survive to the next method call.
            EntityJobManager manager = new EntityJobManager();
            (manager.GetProduct<IAttachment>(JobFileType.BusinessClasses, "Attachment") as IAttachment).AddAttachmentToArchiveDirectory(archiveDirectory, attachments, attachmentComponent);
        }

        public bool AddAttachments(Component component)
        {
            EntityJobManager manager = new EntityJobManager();
            return (manager.GetProduct<IAttachment>(JobFileType.BusinessClasses, "Attachment") as IAttachment).AddAttachments(component);
        }

        public string ExtractAttachment(string attachmentName, string extractDirectory)
        {
            EntityJobManager manager = new EntityJobManager();
            return (manager.GetProduct<IAttachment>(JobFileType.BusinessClasses, "Attachment") as IAttachment).ExtractAttachment(attachmentName, extractDirectory);
        }

        public bool RemoveAttachment(string attachmentName, long attachmentSize, Component component)
        {
            EntityJobManager manager = new EntityJobManager();
            return (manager.GetProduct<IAttachment>(JobFileType.BusinessClasses, "Attachment") as IAttachment).RemoveAttachment(attachmentName, attachmentSize, component);
        }

        public void DownloadAllAttachments(List<string> attachmentPaths, string zipfilename)
        {
            EntityJobManager manager = new EntityJobManager();
            (manager.GetProduct<IAttachment>(JobFileType.BusinessClasses, "Attachment") as IAttachment).DownloadAllAttachments(attachmentPaths, zipfilename);
        }

        public long GetArchiveSize()
        {
            EntityJobManager manager = new EntityJobManager();
            return (manager.GetProduct<IAttachment>(JobFileType.BusinessClasses, "Attachment") as IAttachment).GetArchiveSize();
        }
    }
}
