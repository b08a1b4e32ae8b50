using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Model;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Turns the attachments of the Attachments tab into the "Attachment Information" component of
    /// an archive (Attachments/Attachments.json) and copies their files into the archive directory.
    /// The attachments are asked from the tab through the GetAttachments message.
    /// </summary>
    public class AttachmentsController : ControllerBase, IAttachmentsController
    {
        /// <summary>
        /// Date format of the DateAdded and DateModified attributes; the Attachments tab reads them
        /// back with the same format.
        /// </summary>
        private const string AttachmentDateFormat = "MM/dd/yyyy";

        /// <summary>
        /// Attachments written by the last SaveAttachmentsToArchive, marked as archived by
        /// UpdateAttachmentState once the archive exists.
        /// </summary>
        private List<Attachment> _savedAttachments = new List<Attachment>();

        /// <summary>
        /// Only attachments that have a file on disk are written; the collection is not changed.
        /// </summary>
        public void SaveAttachmentsToArchive(string archiveDirectory, ComponentCollection<Component> collection)
        {
            _savedAttachments = GetAttachments().Where(a => !string.IsNullOrEmpty(a.FilePath)).ToList();
            if (!_savedAttachments.Any())
            {
                return;
            }

            ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.SaveToArchive)
                .AddAttachmentToArchiveDirectory(archiveDirectory, _savedAttachments.Select(a => a.FilePath).ToList(), BuildAttachmentComponent(_savedAttachments));
        }

        /// <summary>
        /// One item per attachment: Name is the file's path (the file name for an attachment kept
        /// only in the archive), DisplayName the file name; attributes Type, DateAdded, DateModified
        /// and Size.
        /// </summary>
        public Component BuildAttachmentComponent(List<Attachment> attachements)
        {
            var component = new Component { Type = SharedComponentIdentifiers.AttachmentInformation };
            foreach (Attachment attachment in attachements)
            {
                var item = new ComponentItem { Name = attachment.FilePath ?? attachment.FileName, DisplayName = attachment.FileName };
                item.Attributes.Add(new ItemAttribute { Name = "Type", Value = attachment.Type });
                item.Attributes.Add(new ItemAttribute { Name = "DateAdded", Value = attachment.DateAdded.ToString(AttachmentDateFormat, CultureInfo.InvariantCulture) });
                item.Attributes.Add(new ItemAttribute { Name = "DateModified", Value = attachment.DateModified.ToString(AttachmentDateFormat, CultureInfo.InvariantCulture) });
                item.Attributes.Add(new ItemAttribute { Name = "Size", Value = attachment.Size });
                component.ComponentItems.Add(item);
            }
            return component;
        }

        /// <summary>
        /// The attachments just saved now live in the archive: they are opened from it from now on,
        /// so their path is cleared, as for attachments added to a loaded archive.
        /// </summary>
        public void UpdateAttachmentState()
        {
            foreach (Attachment attachment in _savedAttachments)
            {
                attachment.IsArchived = true;
                attachment.FilePath = null;
            }
            _savedAttachments = new List<Attachment>();
        }

        private static List<Attachment> GetAttachments()
        {
            return Messenger.Default.Notify(SharedMessageTypes.GetAttachments, null) as List<Attachment> ?? new List<Attachment>();
        }
    }
}
