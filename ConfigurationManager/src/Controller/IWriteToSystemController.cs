using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.ProductActivator;
using ConfigurationManager.Framework.SharedTypes.Interfaces;

namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Prepares and checks the components that are written back to the target system.
    /// </summary>
    public interface IWriteToSystemController
    {
        /// <summary>
        /// Components chosen for writing to the system.
        /// </summary>
        ComponentCollection<Component> WriteToSystemComponents { get; }

        /// <summary>
        /// mark requires in LIS and LIS connection flags for the components in archive component list
        /// </summary>
        /// <param name="archiveComponentCollection"></param>
        /// <param name="writeComponentCollection"></param>
        /// <param name="includeHistoricalData"></param>
        /// <param name="includeArchivedData"></param>
        void CheckAndMarkOptionalComponent(ComponentCollection<Component> archiveComponentCollection, ComponentCollection<Component> writeComponentCollection, bool includeHistoricalData, bool includeArchivedData);

        /// <summary>
        /// Check if the archive or media are of distributed system
        /// </summary>
        /// <param name="archiveComponentCollection"></param>
        /// <returns></returns>
        bool IsDistributedSystemOrArchive(ComponentCollection<Component> archiveComponentCollection);

        /// <summary>
        /// Validate if the selected archive is supported by target system
        /// </summary>
        void ValidateTargetSystem();


    
        /// <summary>
        /// Decides from the component collection whether encryption is needed.
        /// </summary>
        bool IsEncryptionNeeded(ComponentCollection<Component> componentCollection);
    }
}
