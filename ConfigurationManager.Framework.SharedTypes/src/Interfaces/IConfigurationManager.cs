/*
 * Declares the four transfer steps between system and archive, each given the components to work
 * on and a cancellation source, plus sign-in and archive checks.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Interfaces
{
    /// <summary>
    /// The business core as the program sees it (implemented by ConfigurationManager.Business.Core).
    /// </summary>
    public interface IConfigurationManager
    {
        void ReadFromSystem(ComponentCollection<Component> configItems, CancellationTokenSource cts);
        void SaveToArchive(string archivePath, ComponentCollection<Component> collection, CancellationTokenSource cts);
        void LoadFromArchive(string archivePath, ComponentCollection<Component> archiveVariantCollection, CancellationTokenSource cts);
        void WriteToSystem(string archivePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
        void ValidateSystem();
        LoginValidation ValidateUser(string userName, string password);
        /// <summary>
        /// App shows the login dialog only when this returns true.
        /// </summary>
        bool IsAuthenticationRequired();
        bool IsArchiveLoaded();
        /// <summary>
        /// Aliased operation names share one value, so ReadFromTarget and ReadFromSystem ask for
        /// the same collection.
        /// </summary>
        ComponentCollection<Component> GetComponentCollection(ConfigurationManagerOperation operation);
        /// <summary>
        /// The tool version recorded in the archive comes back through the out parameter, alongside
        /// the validity.
        /// </summary>
        ArchiveValidity ValidateArchive(string archivePath, out string archiveToolVersion);
    }
}
