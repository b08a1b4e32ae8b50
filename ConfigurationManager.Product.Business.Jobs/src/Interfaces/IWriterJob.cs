/*
 * The contract for jobs that write configuration. Execute and Commit each take an archive path, a
 * component collection and a cancellation token source, and each returns an ErrorResponse.
 * Operation holds the use case the job runs under.
 */
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;


namespace ConfigurationManager.Product.Business.Jobs.Interfaces
{
    public interface IWriterJob : IJob
    {
        ConfigurationManagerUseCases Operation { get; set; }
        
        ErrorResponse Execute(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts);

        ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> component, CancellationTokenSource cts);
    }
}
