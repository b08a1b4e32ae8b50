/*
 * Builds a small archive by hand, reads it back, and then edits the loaded archive. ReadEntry
 * pulls one JSON entry out of the zip to check it, and Attachments and Notes build the components
 * that the managers take. AttachmentManager and NotesManager are never given the archive path, yet
 * the assertions expect their edits in whichever zip LoadFromArchive opened last. That makes the
 * order load, then edit, then check binding. The last part loads a second archive to show that
 * edits then go to it and leave its Archive Information unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using Ionic.Zip;
using Newtonsoft.Json;
using Xunit;
using CM = ConfigurationManager.Business.Core.ConfigurationManager;

namespace ConfigurationManager.Tests.Jobs
{
    /// <summary>
    /// Notes and attachments through 013's NotesManager and AttachmentManager (the "Note" and
    /// "Attachment" products of the shipped common job file), as 014's controllers use them: written
    /// into the archive folder before Save To Archive, then changed in the loaded archive; then a
    /// second archive loaded in the same run.
    /// </summary>
    public class JobsNotesAttachmentsTests
    {
        /// <summary>
        /// Name keeps the full path and DisplayName only the file name. For example,
        /// ".../first.txt" gives "first.txt", which is the form the loaded archive lists and
        /// RemoveAttachment matches. With no arguments the component has no items.
        /// </summary>
        private static Component Attachments(params string[] files)
        {
            var component = new Component { Type = SharedComponentIdentifiers.AttachmentInformation };
            foreach (string file in files)
            {
                component.ComponentItems.Add(new ComponentItem { Name = file, DisplayName = Path.GetFileName(file) });
            }
            return component;
        }

        /// <summary>
        /// The note text travels in DisplayName, and the item name is fixed. So one call always
        /// yields exactly one item, which the Single checks below rely on.
        /// </summary>
        private static Component Notes(string text)
        {
            var notes = new Component { Type = SharedComponentIdentifiers.Notes };
            notes.ComponentItems.Add(new ComponentItem { Name = "Note1", DisplayName = text });
            return notes;
        }

        /// <summary>
        /// ZipHelper returns a folder that holds the entry under its relative path, so
        /// "Notes/ArchiveNotes.json" is read from folder\Notes\ArchiveNotes.json. The folder is
        /// deleted recursively once the text is read.
        /// </summary>
        private static T ReadEntry<T>(string archive, string entry)
        {
            string folder = ZipHelper.Instance.ExtractFromArchive(archive, entry);
            T value = JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(folder, entry)));
            Directory.Delete(folder, true);
            return value;
        }

        /// <summary>
        /// Single throws if there are zero or several Archive Information components. The JSON
        /// string lets two reads be compared by value with Assert.Equal.
        /// </summary>
        private static string ArchiveInformation(string archive)
        {
            return JsonConvert.SerializeObject(ReadEntry<List<Component>>(archive, "ComponentCollection.json").Single(c => c.Type == "Archive Information"));
        }

        [Fact]
        public void NotesAndAttachmentsAreSavedThenAddedAndRemovedInTheLoadedArchive()
        {
            using (var product = new JobsInstalledProduct())
            {
                string first = Path.Combine(product.Root, "first.txt");
                string second = Path.Combine(product.Root, "not-first.txt");
                File.WriteAllText(first, "1");
                File.WriteAllText(second, "22");
                // SaveToArchive zips this folder into "Noted.zip" beside it, which is why the
                // archive path is built by appending ".zip".
                string workingFolder = Path.Combine(product.Root, "Noted");
                Directory.CreateDirectory(workingFolder);
                var attachments = new AttachmentManager();
                var notes = new NotesManager();
                var collection = JobsInstalledProduct.Template(ConfigurationManagerOperation.SaveToArchive);
                collection.Components.Add(Notes("saved note"));

                // The first attachment and the notes are written into the working folder before
                // the save, so they go into the zip with everything else.
                attachments.AddAttachmentToArchiveDirectory(workingFolder, new List<string> { first }, Attachments(first));
                notes.AddNotes(collection, workingFolder, new CancellationTokenSource());
                new CM().SaveToArchive(workingFolder, collection, new CancellationTokenSource());
                string archive = workingFolder + ".zip";
                var loaded = new ComponentCollection<Component>();
                // From here on, this archive is the one the managers' edits land in.
                new CM().LoadFromArchive(archive, loaded, new CancellationTokenSource());

                Assert.Equal("saved note", loaded.Components.Single(c => c.Type == "Notes").ComponentItems.Single().DisplayName);
                Assert.Equal("first.txt", loaded.Components.Single(c => c.Type == SharedComponentIdentifiers.AttachmentInformation).ComponentItems.Single().DisplayName);

                // The second file is added before the first is removed, so the list is never empty
                // in between.
                Assert.True(attachments.AddAttachments(Attachments(second)));
                Assert.True(attachments.RemoveAttachment("first.txt", 1, Attachments(first)));
                notes.UpdateNotes(Notes("changed note"));

                // The edits change the zip itself, checked by its entry paths rather than by
                // reloading.
                Assert.True(ZipHelper.IsItemExists(archive, "Attachments/not-first.txt"));
                Assert.False(ZipHelper.IsItemExists(archive, "Attachments/first.txt"));
                Assert.Equal(new[] { "not-first.txt" }, ReadEntry<Component>(archive, "Attachments/Attachments.json").ComponentItems.Select(i => i.DisplayName));
                Assert.Equal("changed note", ReadEntry<Component>(archive, "Notes/ArchiveNotes.json").ComponentItems.Single().DisplayName);

                // The file name and folder together make up the entry "Notes/ArchiveNotes.json".
                notes.RemoveNotesFile("ArchiveNotes.json", "Notes");
                Assert.False(ZipHelper.IsItemExists(archive, "Notes/ArchiveNotes.json"));

                // Without its attachment list the archive's list can't be updated: the add fails.
                using (var zip = ZipFile.Read(archive))
                {
                    // Save writes the zip back, so the manager's next add meets an archive with no
                    // attachment list. ThrowsAny also accepts types derived from IOException.
                    zip.RemoveEntry("Attachments/Attachments.json");
                    zip.Save();
                }
                Assert.ThrowsAny<IOException>(() => attachments.AddAttachments(Attachments(first)));

                // A second archive loaded in the same run keeps its own Archive Information.
                string plain = Path.Combine(product.Root, "Plain");
                Directory.CreateDirectory(plain);
                // Even with no attachments, the folder is prepared the same way before the save.
                attachments.AddAttachmentToArchiveDirectory(plain, new List<string>(), Attachments());
                new CM().SaveToArchive(plain, JobsInstalledProduct.Template(ConfigurationManagerOperation.SaveToArchive), new CancellationTokenSource());
                // Loading the plain archive makes it the target of the next add, in place of
                // "Noted.zip".
                new CM().LoadFromArchive(plain + ".zip", new ComponentCollection<Component>(), new CancellationTokenSource());
                string saved = ArchiveInformation(plain + ".zip");
                // The add succeeds on the plain archive, and its Archive Information must match
                // the value captured before the add.
                Assert.True(attachments.AddAttachments(Attachments(first)));
                Assert.Equal(saved, ArchiveInformation(plain + ".zip"));
            }
        }
    }
}
