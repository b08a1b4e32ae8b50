/*
 * Adds to a product cancellable Execute and Commit calls that each take an archive file path and a
 * component collection.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Business.Core
{
    public interface IProductWriter : IProduct
    {
        void Execute(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
        /// <summary>
        /// Commit also takes whether to check disk space and which use case is running.
        /// </summary>
        void Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, bool checkDiskSpace, CancellationTokenSource cts, ConfigurationManagerUseCases operationType);
    }
}
