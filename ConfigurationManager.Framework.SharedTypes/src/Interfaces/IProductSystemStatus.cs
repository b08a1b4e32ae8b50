/*
 * Declares gathering product system information into a component collection and saving that
 * collection to an export path, both cancellable through the passed source.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Framework.SharedTypes.Interfaces
{
    public interface IProductSystemStatus
    {
        void GetProductSystemInformation(ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
        void Save(string exportPath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
    }
}
