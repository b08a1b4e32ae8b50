/*
 * Adds to a product cancellable Execute and Commit calls over a component collection, with Commit
 * also given an archive file path.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Business.Core
{
    public interface IProductReader : IProduct
    {
        void Commit(string archiveFilePath, ComponentCollection<Component> components, CancellationTokenSource cts);
        void Execute(ComponentCollection<Component> configItems, CancellationTokenSource cts);
    }
}
