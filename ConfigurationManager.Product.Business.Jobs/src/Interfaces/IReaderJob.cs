using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using System.Threading;


namespace ConfigurationManager.Product.Business.Jobs.Interfaces
{
    /// <summary>
    /// Commit takes the collection first and the archive path second. IWriterJob uses the opposite
    /// order, so arguments are easy to swap.
    /// </summary>
    public interface IReaderJob : IJob
    {
        /// <summary>
        /// executes the business logic of the job
        /// </summary>
        ErrorResponse Execute(ComponentCollection<Component> rootElement, CancellationTokenSource cts);

        /// <summary>
        /// Commits the data produced by the job
        /// </summary>
        ErrorResponse Commit(ComponentCollection<Component> rootElement, string archiveFilePath, CancellationTokenSource cts);

    }
}
