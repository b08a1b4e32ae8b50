/*
 * Reads, writes and rewrites one JSON file, Attachments\Attachments.json, which holds a single
 * Component serialized with Newtonsoft.Json. LoadAttachmentsFromArchive reads it from a folder
 * that has already been extracted and adds it to a component collection. SaveAttchments writes it
 * into an archive directory. ProcessAttachments pulls the current file out of the archive through
 * the shared ZipHelper.Instance, so that helper's ArchiveFilePath must already point at the
 * archive. It then merges items into the saved list or removes them by DisplayName and hands the
 * result to UpdateAttchments, which writes it to a temporary folder and pushes it back into the
 * archive.
 */
using System.IO;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Business.Utilities;
using Newtonsoft.Json;
using System;

namespace ConfigurationManager.Product.Business.Jobs.Attachments
{
    public class AttachmentHandler
    {
        public static void LoadAttachmentsFromArchive(string ExtractionPath, ComponentCollection<Component> componentCollection)
        {
            // The separator is a hard-coded backslash, so "C:\x" becomes
            // "C:\x\Attachments\Attachments.json".
            string attachmentsFile = Path.Combine(String.Format("{0}\\{1}",ExtractionPath,"Attachments"), "Attachments.json");
            // If the file exists, deserialization replaces this preset component. If it does not,
            // the component is dropped and the collection is left unchanged.
            Component attachmentComponent = new Component();
            attachmentComponent.Type = Framework.SharedTypes.Messages.SharedComponentIdentifiers.AttachmentInformation;
            if (STIOHelper.FileExists(attachmentsFile))
            {
                using (StreamReader sr = (StreamReader)(STIOHelper.GetStreamReader(attachmentsFile)))
                {
                    // A file whose JSON text is null deserializes to null, which is why the next
                    // check is needed before the Add.
                    attachmentComponent = JsonConvert.DeserializeObject<Component>(sr.ReadToEnd());
                    if (attachmentComponent != null)
                    {
                        componentCollection.Components.Add(attachmentComponent);
                    }
                }
            }
        }

        /// <summary>
        /// A null component writes nothing. The Attachments folder is created only when it is
        /// missing.
        /// </summary>
        public static void SaveAttchments(Component attachmentComponent, string archiveDirectory)
        {
            if (attachmentComponent != null)
            {
                string folder = String.Format("{0}\\{1}", archiveDirectory, "Attachments");

                if (!STIOHelper.DirectoryExists(folder))
                {
                    STIOHelper.CreateDirectory(folder);
                }

                // Disposing the writer at the end of the using block flushes the JSON to disk.
                using (StreamWriter fs = (StreamWriter)STIOHelper.GetStreamWriter(Path.Combine(folder, "Attachments.json")))
                {
                    string attachments = JsonConvert.SerializeObject(attachmentComponent);
                    fs.Write(attachments);
                }
            }
        }

        /// <summary>
        /// Any failure, including a missing Attachments.json, is passed on to the caller. The
        /// archive's attachment list is then left as it was.
        /// </summary>
        public static void ProcessAttachments(Component component, ConfigurationManagerOperation operation)
        {
            try
            {
                // The returned path is a folder root. The entry keeps its relative location
                // beneath it, and the next line rebuilds the full file path from that.
                string extractionPath = ZipHelper.Instance.ExtractFromArchive(ZipHelper.Instance.ArchiveFilePath, "Attachments/Attachments.json");
                string filepath = String.Format("{0}\\Attachments\\Attachments.json", extractionPath);
                Component SavedAttachmentComponent = new Component();
                using (StreamReader sr = (StreamReader)(STIOHelper.GetStreamReader(filepath)))
                {
                    SavedAttachmentComponent = JsonConvert.DeserializeObject<Component>(sr.ReadToEnd());
                }

                // Operations other than Import and Delete leave the list unchanged, but it is
                // still written back to the archive.
                switch (operation)
                {
                    // Items are appended unless an item with the same DisplayName is already
                    // listed.
                    case ConfigurationManagerOperation.Import:
                        foreach (ComponentItem item in component.ComponentItems)
                        {
                            // DisplayName is compared with ==, which is ordinal and
                            // case-sensitive. An incoming item is also skipped if an earlier item
                            // in the same loop has just added that name.
                            if (!SavedAttachmentComponent.ComponentItems.Any(x => x.DisplayName == item.DisplayName))
                            {
                                SavedAttachmentComponent.ComponentItems.Add(item);
                            }
                        }
                        break;
                    case ConfigurationManagerOperation.Delete:
                        foreach (ComponentItem item in component.ComponentItems)
                        {
                            // Every saved item sharing the DisplayName is removed.
                            foreach (ComponentItem keyItem in SavedAttachmentComponent.ComponentItems.Where(x => x.DisplayName == item.DisplayName).ToList())
                            {
                                SavedAttachmentComponent.ComponentItems.Remove(keyItem);
                            }
                        }
                        break;
                }

                // Delete and then update archive to remove, then update
                UpdateAttchments(SavedAttachmentComponent, extractionPath);
                // delte extration directory
                if (STIOHelper.DirectoryExists(extractionPath))
                {
                    STIOHelper.DeleteDirectory(extractionPath, true);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A null component is ignored. Otherwise the JSON is written to archiveDirectory\&lt;short
        /// id&gt;\Attachments\Attachments.json and that file is added to the archive's Attachments
        /// folder.
        /// </summary>
        public static void UpdateAttchments(Component attachmentComponent, string archiveDirectory)
        {
            if (attachmentComponent != null)
            {
                // Get Guid for the temporary folder name
                var guid = Guid.NewGuid().ToString().Split('-').First();

                // Build the folder path
                string destinationPath = Path.Combine(archiveDirectory, guid);
                // The short id is the first hyphen-separated group of a new Guid, which is eight
                // hex characters. It keeps repeated calls from colliding.
                string folder = String.Format("{0}\\{1}", destinationPath, "Attachments");

                if (!STIOHelper.DirectoryExists(folder))
                {
                    STIOHelper.CreateDirectory(folder);
                }

                // Build Attachments.Json path
                string attachmentsPath = Path.Combine(folder, "Attachments.json");
                using (StreamWriter fs = (StreamWriter)STIOHelper.GetStreamWriter(attachmentsPath))
                {
                    string attachments = JsonConvert.SerializeObject(attachmentComponent);
                    fs.Write(attachments);
                }

                // Update Archive
                ZipHelper.Instance.UpdateArchive("Attachments", new System.Collections.Generic.List<string>() { attachmentsPath });

                //delte temp directory afterwards
                if (STIOHelper.DirectoryExists(destinationPath))
                {
                    // This delete runs only after UpdateArchive has returned, which is when the
                    // written file is no longer needed.
                    STIOHelper.DeleteDirectory(destinationPath, true);
                }
            }
        }
    }
}
