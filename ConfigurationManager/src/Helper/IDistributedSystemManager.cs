using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;


namespace ConfigurationManager.Helper
{
    /// <summary>
    /// Handles distributed systems and archives. It hooks into archive save, archive load and media
    /// mount, and disables read or write components that do not apply to a distributed system,
    /// comparing archive and system components when writing.
    /// </summary>
    public interface IDistributedSystemManager
    {
        /// <summary>
        /// Actions to be performed when the Save To Archive operation is completed
        /// </summary>
        void OnArchiveSaved();

        /// <summary>
        /// Actions to be performed when the archive is loaded
        /// </summary>
        /// <param name="archiveComponentCollection"></param>
        void OnArchiveLoaded(ComponentCollection<Component> archiveComponentCollection);

        /// <summary>
        /// Actions to be performed when the media is mounted
        /// </summary>
        /// <param name="componentCollection"></param>
        void DisableIrrelevantReadComponents(ComponentCollection<Component> componentCollection);

        /// <summary>
        /// Actions to be performed based upon the comparison between the components in archive & system media
        /// </summary>
        /// <param name="archiveComponentCollection"></param>
        /// <param name="writeComponentCollection"></param>
        void DisableIrrelevantWriteComponents(ComponentCollection<Component> archiveComponentCollection, ComponentCollection<Component> writeComponentCollection);

        /// <summary>
        /// Check if it's distributed archive
        /// </summary>
        bool IsDistributedArchive(ComponentCollection<Component> archiveComponentCollection);
    }
}
