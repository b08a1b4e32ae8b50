using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Business.Utilities;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs
{
    /// <summary>
    /// Implements INotes that handles the notes functionality exposed by the product
    /// </summary>
    public class NotesBase : INotes
    {
        private readonly string _name;
        private readonly string _nameSpace;

        /// <summary>
        /// Initializes INotes instance
        /// </summary>
        /// <param name="productNameSpace">Product name space</param>
        /// <param name="productName">Product name</param>
        public NotesBase(string productNameSpace, string productName)
        {
            this._nameSpace = productNameSpace;
            this._name = productName;
        }

        /// <summary>
        /// Updates the notes
        /// </summary>
        /// <param name="components">Notes component that has the notes details</param>
        public void UpdateNotes(Component components)
        {
            // Serializes the component to JSON and writes it into the archive's Notes directory
            // through a temporary folder.
            NotesHandler.UpdateNotes(components);
        }

        /// <summary>
        /// Adds the notes component to the archive structure
        /// </summary>
        /// <param name="componentCollection">Component collection containing all the archive details</param>
        /// <param name="archiveFilePath">Archive file path where the notes should be stored</param>
        /// <param name="cts">CancellationTokenSource</param>
        public void AddNotes(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            // Writes the notes to a folder and removes the notes component from the caller's
            // collection.
            NotesHandler.AddNotes(componentCollection, archiveFilePath, cts);
        }

        /// <summary>
        /// Removes the notes file from the archive
        /// </summary>
        /// <param name="fileName">Name of the notes file</param>
        /// <param name="dirName">Directory of the notes file inside the archive</param>
        public void RemoveNotesFile(string fileName, string dirName)
        {
            // The file is removed from the loaded archive by name within the given archive
            // directory.
            ZipHelper.Instance.RemoveFile(fileName, dirName);
        }
    }
}
