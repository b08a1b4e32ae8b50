namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.FileHandles;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Job type NotesReader
    /// </summary>
    public class NotesReader : ReaderJobBase
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="NotesReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        /// <param name="arguments">The arguments.</param>
        public NotesReader(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotesReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        public NotesReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Commits the specified component collection.
        /// </summary>
        /// <param name="componentCollection">Collection of component.</param>
        /// <param name="archiveFilePath">The archive file path.</param>
        /// <param name="cts">The context token.</param>
        /// <returns>Error response.</returns>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            // SingleOrDefault throws if more than one "Notes" component exists. None means nothing
            // is written.
            Component notesComponent = (componentCollection.Components.Where(type => type.Type == "Notes")).SingleOrDefault();

            if (notesComponent != null)
            {
                // Serialize notesComponent
                string outputDirectory = Path.Combine(archiveFilePath, "Notes");
                if (!STIOHelper.DirectoryExists(outputDirectory))
                {
                    STIOHelper.CreateDirectory(outputDirectory);
                }

                // StreamWriter overwrites any existing ArchiveNotes.json and writes UTF-8 by
                // default.
                using (StreamWriter sw = new StreamWriter(Path.Combine(outputDirectory, "ArchiveNotes.json")))
                {
                    // The whole component, with its items and attributes, is written as one JSON
                    // object.
                    sw.Write(JsonConvert.SerializeObject(notesComponent));
                }

                // Remove notesComponent from component list
                componentCollection.Components.Remove(notesComponent);
            }
            // The notes component is removed only after the file has been written and closed. If
            // writing throws, it stays in the collection.
            return ErrorResponse.RETURN_NORMAL;
        }

        #endregion
    }
}
