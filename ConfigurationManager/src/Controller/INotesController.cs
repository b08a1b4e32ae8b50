/*
 * Declares notes operations for archiving: adding notes to a component collection for an archive
 * directory, with cancellation through a token source, building a component from notes, and
 * updating notes processing.
 */
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Utilities;
using ConfigurationManager.UIBase;
using ConfigurationManager.ViewModels;
using ConfigurationManager.Model;
using ConfigurationManager.Messages;
using ConfigurationManager.Localization;
using System.Threading;

namespace ConfigurationManager.Controller
{
    public interface INotesController
    {
        /// <summary>
        /// build notes and add to the component collection
        /// </summary>
        /// <param name="coll"></param>
        /// <param name="ArchiveDirectory"></param>
        /// <param name="cts"></param>
        void AddNotes(ComponentCollection<Component> coll, string ArchiveDirectory, CancellationTokenSource cts);

        /// <summary>
        /// Packs the given notes into a single Component, the same type that the collection in
        /// AddNotes holds.
        /// </summary>
        Component BuildNotesToComponent(List<Note> Notes);

        void UpdateNotesProcessing();
    }
}
