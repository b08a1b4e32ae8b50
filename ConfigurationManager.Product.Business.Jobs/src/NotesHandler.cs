/*
 * Stores archive notes as a single JSON file, ArchiveNotes.json, inside a "Notes" folder, and
 * reads them back from that same layout. UpdateNotes rewrites that file for the currently loaded
 * archive through a temporary folder. AddNotes writes it into a directory being prepared as an
 * archive and takes the notes out of the component collection. LoadNotesFromArchive reverses this
 * by reading the file from an extracted archive and adding the notes back to the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Framework.SharedTypes.Messages;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Operations;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Framework.SharedTypes.Log;

namespace ConfigurationManager.Product.Business.Jobs
{
    /// <summary>
    /// Implements notes related operations
    /// </summary>
    public class NotesHandler
    {
        /// <summary>
        /// Updates the notes inside the archive
        /// </summary>
        /// <param name="notesComponent">Component containing the notes</param>
        public static void UpdateNotes(Component notesComponent)
        {

            // The first dash-separated group of a new GUID (eight hex characters) names a
            // throwaway folder, so repeated updates do not collide.
            string uniqueGUID = Guid.NewGuid().ToString().Split('-').First();
            // The temporary folder is created beside the archive file, not in the system temp
            // path.
            var uniqueDirectory = Path.Combine(STPathHelper.GetDirectoryPathNameFromFilePath(ZipHelper.Instance.ArchiveFilePath), uniqueGUID);

            // Joined with a literal backslash rather than Path.Combine, so this path assumes
            // Windows separators.
            var notesDirectoryPath = string.Format(@"{0}\{1}", uniqueDirectory, "Notes");

            if (!STIOHelper.DirectoryExists(notesDirectoryPath))
            {
                STIOHelper.CreateDirectory(notesDirectoryPath);
            }
            string notesJsonFilePath = Path.Combine(notesDirectoryPath, "ArchiveNotes.json");
            using (StreamWriter writer = STIOHelper.GetStreamWriter(notesJsonFilePath))
            {
                writer.Write(JsonConvert.SerializeObject(notesComponent));
            }
            // The "Notes" folder name matches the one LoadNotesFromArchive reads from.
            ZipHelper.Instance.UpdateArchive("Notes", new List<string>() { notesJsonFilePath });
            // The temporary copy is deleted only after the archive has been updated; the recursive
            // delete also removes the Notes subfolder.
            if (STIOHelper.DirectoryExists(uniqueDirectory))
            {
                STIOHelper.DeleteDirectory(uniqueDirectory, true);
            }
        }

        /// <summary>
        /// Loads Notes from the archive
        /// </summary>
        /// <param name="ExtractionPath">Archive extraction path</param>
        /// <param name="componentCollection">ComponentCollection containing the product information about the archive</param>
        public static void LoadNotesFromArchive(string ExtractionPath, ComponentCollection<Component> componentCollection)
        {
            var notesDir = string.Format(@"{0}\{1}", ExtractionPath, "Notes");
            var notesFilePath = Path.Combine(notesDir, "ArchiveNotes.json");
            Component notesComponent = new Component();
            // If the archive has no notes file, the collection is left unchanged.
            if (STIOHelper.FileExists(notesFilePath))
            {
                using (StreamReader reader = STIOHelper.GetStreamReader(notesFilePath))
                {
                    notesComponent = JsonConvert.DeserializeObject<Component>(reader.ReadToEnd());
                    // The null check keeps a file whose JSON content is null from adding a null
                    // entry.
                    if (notesComponent != null)
                    {
                        componentCollection.Components.Add(notesComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the notes component to the archive structure
        /// </summary>
        /// <param name="componentCollection">Component collection containing all the archive detials</param>
        /// <param name="archiveFilePath">Archive file path where the notes should be stored</param>
        /// <param name="cts">CancellationTokenSource</param>
        public static void AddNotes(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            // SingleOrDefault throws if more than one component has Type "Notes"; when there are
            // none, the method does nothing.
            var notesToBeAdded = componentCollection.Components.Where(type => type.Type == "Notes").SingleOrDefault();
            if (notesToBeAdded != null)
            {
                // Here archiveFilePath is used as a directory, and the Notes folder is created
                // beneath it.
                var notesDirectoryPath = string.Format(@"{0}\{1}", archiveFilePath, "Notes");
                if (!STIOHelper.DirectoryExists(notesDirectoryPath))
                {
                    STIOHelper.CreateDirectory(notesDirectoryPath);
                }
                string notesJsonFilePath = Path.Combine(notesDirectoryPath, "ArchiveNotes.json");
                using (StreamWriter writer = STIOHelper.GetStreamWriter(notesJsonFilePath))
                {
                    writer.Write(JsonConvert.SerializeObject(notesToBeAdded));
                }
                // The notes are removed only after they have been written, so later users of the
                // collection no longer see them; LoadNotesFromArchive adds them back.
                componentCollection.Components.Remove(notesToBeAdded);
            }
        }
    }
}
