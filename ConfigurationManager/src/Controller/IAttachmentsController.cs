/*
 * Declares attachment operations: saving a component collection's attachments to an archive
 * directory, building one Component from a list of attachments, and refreshing attachment state.
 */
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Model;

namespace ConfigurationManager.Controller
{
    public interface IAttachmentsController
    {
        void SaveAttachmentsToArchive(string archiveDirectory, ComponentCollection<Component> collection);
        Component BuildAttachmentComponent(List<Attachment> attachements);

        void UpdateAttachmentState();
    }
}
