using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Model;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Turns the notes of the Notes tab into the "Notes" component stored in an archive
    /// (Notes/ArchiveNotes.json). The notes are asked from the tab through the GetNotes message.
    /// </summary>
    public class NotesController : ControllerBase, INotesController
    {
        /// <summary>
        /// Format of the note date; the Notes tab reads it back with the same format.
        /// </summary>
        private const string NoteDateFormat = "MM/dd/yyyy HH:mm:ss";

        /// <summary>
        /// Puts the notes into the collection as one "Notes" component, filling one the collection
        /// already has, and lets the business layer write it into the archive directory (which takes
        /// the component out of the collection again). Without notes nothing is written. The notes
        /// are marked saved by UpdateNotesProcessing once the archive exists.
        /// </summary>
        public void AddNotes(ComponentCollection<Component> coll, string ArchiveDirectory, CancellationTokenSource cts)
        {
            List<Note> notes = GetNotes();
            if (!notes.Any())
            {
                return;
            }

            Component notesComponent = BuildNotesToComponent(notes);
            Component existing = coll.Components.FirstOrDefault(c => c.Type == SharedComponentIdentifiers.Notes);
            if (existing != null)
            {
                existing.ComponentItems = notesComponent.ComponentItems;
            }
            else
            {
                coll.Components.Add(notesComponent);
            }

            ProductActivator.ProductActivator.GetNotesImplementation(ConfigurationManagerUseCases.SaveToArchive).AddNotes(coll, ArchiveDirectory, cts);
        }

        /// <summary>
        /// One item per note, its attributes in the order Date, Subject, Content, Person.
        /// </summary>
        public Component BuildNotesToComponent(List<Note> Notes)
        {
            var component = new Component { Type = SharedComponentIdentifiers.Notes };
            foreach (Note note in Notes)
            {
                var item = new ComponentItem { Name = note.Subject, DisplayName = note.Subject };
                item.Attributes.Add(new ItemAttribute { Name = "Date", Value = (note.Date ?? DateTime.UtcNow).ToString(NoteDateFormat, CultureInfo.InvariantCulture) });
                item.Attributes.Add(new ItemAttribute { Name = "Subject", Value = note.Subject ?? string.Empty });
                item.Attributes.Add(new ItemAttribute { Name = "Content", Value = note.Content ?? string.Empty });
                item.Attributes.Add(new ItemAttribute { Name = "Person", Value = note.Person ?? string.Empty });
                component.ComponentItems.Add(item);
            }
            return component;
        }

        /// <summary>
        /// Marks every note of the Notes tab as stored in the archive.
        /// </summary>
        public void UpdateNotesProcessing()
        {
            foreach (Note note in GetNotes())
            {
                note.IsProcessed = true;
            }
        }

        private static List<Note> GetNotes()
        {
            return Messenger.Default.Notify(SharedMessageTypes.GetNotes, null) as List<Note> ?? new List<Note>();
        }
    }
}
