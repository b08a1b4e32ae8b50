/*
 * Runs the Notes and Attachments controllers against a temporary archive directory, answering
 * their GetNotes and GetAttachments requests through Messenger with test data. The notes test
 * checks the JSON component written for the notes, and that neither the collection nor the notes'
 * processed flag changes. The attachments test checks the copied file, its JSON list, and the
 * two-step order in which only UpdateAttachmentState sets the archived state. Dispose unregisters
 * both handlers and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Controller;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Model;
using Newtonsoft.Json;
using Xunit;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Tests.Ui
{
    /// <summary>
    /// The notes and attachments the Save To Archive controller puts into the archive directory,
    /// through the business implementations the program's settings name. The test answers the
    /// GetNotes / GetAttachments requests as the Notes and Attachments tabs do.
    /// </summary>
    public class UiControllersTests : IDisposable
    {
        /// <summary>
        /// A GUID keeps each test instance's directory apart. Dispose deletes it only if a test
        /// created it.
        /// </summary>
        private readonly string _archiveDirectory = Path.Combine(Path.GetTempPath(), "UiControllers_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Messenger.Default.UnRegister(SharedMessageTypes.GetNotes);
            Messenger.Default.UnRegister(SharedMessageTypes.GetAttachments);
            if (Directory.Exists(_archiveDirectory)) Directory.Delete(_archiveDirectory, true);
        }

        [Fact]
        public void AddNotes_WritesTheNotesComponentIntoTheArchiveDirectory_WithoutMarkingTheNotesSaved()
        {
            var notes = new List<Note> { new Note("Pump", "Valve replaced", "Ann") { Date = new DateTime(2024, 3, 1, 10, 20, 30) } };
            // The handler returns a new list on each request, but the Note objects are shared, so
            // any change to IsProcessed would show in notes[0].
            Messenger.Default.Register(SharedMessageTypes.GetNotes, o => notes.ToList());
            Directory.CreateDirectory(_archiveDirectory);
            var collection = new ComponentCollection<Component>();

            new NotesController().AddNotes(collection, _archiveDirectory, new CancellationTokenSource());

            // The notes are written as a single serialized Component to ArchiveNotes.json in a
            // Notes subfolder of the archive directory.
            var saved = JsonConvert.DeserializeObject<Component>(File.ReadAllText(Path.Combine(_archiveDirectory, "Notes", "ArchiveNotes.json")));
            Assert.Equal(SharedComponentIdentifiers.Notes, saved.Type);
            // The Notes tab reads the attributes back by position: date, subject, content, person.
            Assert.Equal(new[] { "03/01/2024 10:20:30", "Pump", "Valve replaced", "Ann" }, saved.ComponentItems.Single().Attributes.Select(a => a.Value));
            // The notes component goes only to the file; the collection passed in stays empty.
            Assert.Empty(collection.Components);
            // Marked only once the whole save succeeded (SaveToArchiveController).
            Assert.False(notes[0].IsProcessed);
        }

        [Fact]
        public void SaveAttachments_CopiesTheFilesAndTheirList_ThenMarksThemArchived()
        {
            string source = Path.Combine(_archiveDirectory, "source");
            Directory.CreateDirectory(source);
            string file = Path.Combine(source, "report.txt");
            File.WriteAllText(file, "report");
            // Only DateAdded is checked below, where it appears as month/day/year with no time
            // part.
            var attachment = new Attachment { FileName = "report.txt", FilePath = file, Type = "Text", Size = "6.000 bytes", DateAdded = new DateTime(2024, 3, 1), DateModified = new DateTime(2024, 2, 28) };
            Messenger.Default.Register(SharedMessageTypes.GetAttachments, o => new List<Attachment> { attachment });
            string archive = Path.Combine(_archiveDirectory, "archive");
            Directory.CreateDirectory(archive);
            var controller = new AttachmentsController();

            // This first step writes the file copy and the JSON list; the archived state is left
            // for a separate call.
            controller.SaveAttachmentsToArchive(archive, new ComponentCollection<Component>());

            Assert.Equal("report", File.ReadAllText(Path.Combine(archive, "Attachments", "report.txt")));
            var list = JsonConvert.DeserializeObject<Component>(File.ReadAllText(Path.Combine(archive, "Attachments", "Attachments.json")));
            ComponentItem item = list.ComponentItems.Single();
            Assert.Equal("report.txt", item.DisplayName);
            Assert.Equal("03/01/2024", item.Attributes.Single(a => a.Name == "DateAdded").Value);
            // Not yet archived after saving: the state changes only through UpdateAttachmentState.
            Assert.False(attachment.IsArchived);

            // Second step: marks the attachment archived and clears its FilePath.
            controller.UpdateAttachmentState();

            Assert.True(attachment.IsArchived);
            Assert.Null(attachment.FilePath);
            // Marking drops the path reference but leaves the source file in place.
            Assert.True(File.Exists(file));
        }
    }
}
