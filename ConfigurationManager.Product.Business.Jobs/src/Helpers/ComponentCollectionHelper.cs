/*
 * Loads, amends and writes back ComponentCollection.json inside the archive handled by the
 * ZipHelper singleton. Loading caches the collection in a static property, so later loads return
 * that object whatever path they are given. Each update adds one ComponentItem, writes the JSON to
 * a local file, and pushes that file into the root of ZipHelper.Instance.ArchiveFilePath. The
 * local file is deleted afterwards.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Newtonsoft.Json;
using System.IO;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Framework.SharedTypes.FileHandles;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    public class ComponentCollectionHelper
    {
        public static string ComponentCollectionJsonFileName = "ComponentCollection.json";

        /// <summary>
        /// Shared cache for both loaders; while it is non-null, neither loader reads from disk.
        /// </summary>
        public static ComponentCollection<Component> ArchiveComponentCollection { get; set; }

        /// <summary>
        /// archivePath only decides where the temporary JSON file is written. The archive details
        /// always come from ZipHelper.Instance.ArchiveFilePath.
        /// </summary>
        public void UpdateArchiveInformation(string archivePath, ComponentCollection<Component> collection)
        {
            var details = ZipHelper.Instance.GetArchiveInformation(ZipHelper.Instance.ArchiveFilePath);
            // Requires a UIComponent flagged CreateArchive. If there is none, the null result
            // makes the next line throw.
            var archieveInformation = GetRequiredConfigItem(collection, OperationType.CreateArchive);
            ComponentItem archiveItem = new ComponentItem() { Name = archieveInformation.Type, Processed = true };
            // The "o" format gives a round-trip ISO 8601 timestamp, and the size uses the
            // invariant culture, so neither text depends on the machine's locale.
            archiveItem.Attributes.Add(new ItemAttribute() { Name = "ArchiveDate", Value = details.ArchiveDate.ToString("o") });
            archiveItem.Attributes.Add(new ItemAttribute() { Name = "ArchiveSize", Value = details.ArchiveSize.ToString(CultureInfo.InvariantCulture) });
            archiveItem.Attributes.Add(new ItemAttribute() { Name = "ArchivePasswordProtected", Value = details.IsPasswordProtected.ToString() });
            archieveInformation.ComponentItems.Add(archiveItem);

            SaveComponentCollection($@"{archivePath}\ComponentCollection.json", collection);
        }

        /// <summary>
        /// Each call appends another item, so calling it twice leaves two DSMInformation items.
        /// </summary>
        public void UpdateDSMInformation(string archivePath, ComponentCollection<Component> collection)
        {
            // Matches without regard to case, unlike the string overload of GetRequiredConfigItem.
            // A component is created when none exists, so the lookup never returns null to the
            // code below.
            var dsmInformation = collection.Components.FirstOrDefault(c => c.Type.Equals(SharedComponentIdentifiers.DSMInformation, StringComparison.OrdinalIgnoreCase));

            if (dsmInformation == null)
            {
                dsmInformation = new Component() { Type = SharedComponentIdentifiers.DSMInformation };
                collection.Components.Add(dsmInformation);
            }

            ComponentItem dsmItem = new ComponentItem() { Name = SharedComponentIdentifiers.DSMInformation, Processed = true };
            dsmItem.Attributes.Add(new ItemAttribute { Name = "SizeOnDisk", Value = FolderHelper.GetDirectorySize(ZipHelper.Instance.ExtractedArchivePath).ToString() });

            dsmInformation.ComponentItems.Add(dsmItem);
            SaveComponentCollection($@"{archivePath}\ComponentCollection.json", collection);
        }

        /// <summary>
        /// Only UIComponent entries can match. HasFlag succeeds when the component's flags include
        /// every bit of type, and the first such component is returned, or null.
        /// </summary>
        public static Component GetRequiredConfigItem(ComponentCollection<Component> componentCollection, OperationType type)
        {
            return componentCollection.Components.FirstOrDefault(c => (c is UIComponent) && ((c as UIComponent).OperationType.HasFlag(type)));
        }

        public static Component GetRequiredConfigItem(ComponentCollection<Component> componentCollection, string name)
        {
            // Exact, case-sensitive match that skips null entries; returns null when nothing
            // matches.
            return componentCollection.Components.FirstOrDefault(c => c != null && c.Type.Equals(name));
        }

        /// <summary>
        /// Extracts only the JSON file to a folder, caches the result, then deletes that folder
        /// recursively.
        /// </summary>
        public static ComponentCollection<Component> GetComponentCollectionFromArchive(string zipFilePath)
        {
            if (ArchiveComponentCollection != null) { return ArchiveComponentCollection; }
            var loadedCollection = new ComponentCollection<Component>();

            var extractedFolderPath = ZipHelper.Instance.ExtractFromArchive(zipFilePath, ComponentCollectionJsonFileName);
            using (var reader = STIOHelper.GetStreamReader(Path.Combine(extractedFolderPath, ComponentCollectionJsonFileName)))
            {
                // Deserializes as UIComponent so that every loaded element is a UIComponent, which
                // the OperationType overload of GetRequiredConfigItem depends on.
                loadedCollection.Components = new ObservableCollection<Component>(JsonConvert.DeserializeObject<ObservableCollection<UIComponent>>(reader.ReadToEnd()));
            }
            ArchiveComponentCollection = loadedCollection;
            if (STIOHelper.DirectoryExists(extractedFolderPath))
                STIOHelper.DeleteDirectory(extractedFolderPath, true);
            return ArchiveComponentCollection;
        }

        /// <summary>
        /// Unlike the archive loader, this leaves extractedFolderPath in place.
        /// </summary>
        public static ComponentCollection<Component> GetComponentCollectionFromFile(string extractedFolderPath, string fileName)
        {
            if (ArchiveComponentCollection != null) { return ArchiveComponentCollection; }
            var loadedCollection = new ComponentCollection<Component>();

            using (var reader = STIOHelper.GetStreamReader(Path.Combine(extractedFolderPath, fileName)))
            {
                loadedCollection.Components = new ObservableCollection<Component>(JsonConvert.DeserializeObject<ObservableCollection<UIComponent>>(reader.ReadToEnd()));
            }
            ArchiveComponentCollection = loadedCollection;

            return ArchiveComponentCollection;
        }

        /// <summary>
        /// The file must be fully written and closed before UpdateFilesInRoot reads it, which the
        /// using block ensures. The local copy is deleted only afterwards.
        /// </summary>
        public static void SaveComponentCollection(string filePath, ComponentCollection<Component> componentCollection)
        {
            using (var writer = STIOHelper.GetStreamWriter(filePath))
            {
                writer.Write(componentCollection.GetJSON());
            }
            ZipHelper.Instance.UpdateFilesInRoot(ZipHelper.Instance.ArchiveFilePath, new List<string>() { filePath });
            if (STIOHelper.FileExists(filePath)) { STIOHelper.DeleteFile(filePath); }
        }
    }
}
