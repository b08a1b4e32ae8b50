/*
 * Reader job whose commit step passes the archive file path and the component collection to a new
 * ComponentCollectionHelper, so that it can update the archive information, and then reports
 * success.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    internal class ArchiveInfoReader : ReaderJobBase
    {
        #region Constructors

        public ArchiveInfoReader(string jobNameSpace, string jobName, IList<Argument> arguments) : base (jobNameSpace,jobName,arguments)
        {
        }

        public ArchiveInfoReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// A new helper is created on every call, so no state carries over between commits.
        /// ErrorResponse.Success is returned whenever UpdateArchiveInformation returns without
        /// throwing. Any exception it raises reaches the caller instead of a response.
        /// </summary>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            ComponentCollectionHelper componentCollectionHelper = new ComponentCollectionHelper();
            componentCollectionHelper.UpdateArchiveInformation(archiveFilePath, componentCollection);
            return ErrorResponse.Success;
        }
        #endregion
    }
}
