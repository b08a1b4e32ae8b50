/*
 * Forwards note operations to the implementation configured as product "Note" in the
 * BusinessClasses jobs file, building a fresh instance through EntityJobManager on every call.
 * Component data and the archive path pass straight through, and lookup failures surface as
 * exceptions before the call is made.
 */
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using System.Threading;

namespace ConfigurationManager.Business.Core
{
    public class NotesManager : INotes
    {
        public void UpdateNotes(Component components)
        {
            EntityJobManager manager = new EntityJobManager();
            (manager.GetProduct<INotes>(JobFileType.BusinessClasses, "Note") as INotes).UpdateNotes(components);
        }

        /// <summary>
        /// The cancellation token source is handed on unchanged, so honouring cancellation is left
        /// to the note implementation.
        /// </summary>
        public void AddNotes(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            (manager.GetProduct<INotes>(JobFileType.BusinessClasses, "Note") as INotes).AddNotes(componentCollection, archiveFilePath, cts);
        }

        public void RemoveNotesFile(string fileName, string dirName)
        {
            EntityJobManager manager = new EntityJobManager();
            (manager.GetProduct<INotes>(JobFileType.BusinessClasses, "Note") as INotes).RemoveNotesFile(fileName, "Notes");
        }
    }
}
