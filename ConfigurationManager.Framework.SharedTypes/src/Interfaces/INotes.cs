/*
 * Declares note handling: updating one component's notes, adding a collection's notes to an
 * archive file under cancellation, and removing a notes file.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Framework.SharedTypes.Interfaces
{
    public interface INotes
    {
        void UpdateNotes(Component components);
        void AddNotes(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts);
        void RemoveNotesFile(string fileName, string dirName);
    }
}
