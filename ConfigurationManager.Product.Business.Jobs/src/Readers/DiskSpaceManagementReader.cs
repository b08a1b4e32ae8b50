/*
 * Handles the disk space management job at commit time by passing the archive path and component
 * collection to ComponentCollectionHelper.UpdateDSMInformation.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using System.Collections.Generic;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    public class DiskSpaceManagementReader : ReaderJobBase
    {
        public DiskSpaceManagementReader(string jobNameSpace, string jobName, IList<Argument> arguments)
           : base(jobNameSpace, jobName, arguments)
        {
        }

        public DiskSpaceManagementReader(string jobNameSpace, string jobName)
        : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Does not use the cancellation source and reports Handled unless UpdateDSMInformation
        /// throws.
        /// </summary>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            ComponentCollectionHelper componentCollectionHelper = new ComponentCollectionHelper();

            componentCollectionHelper.UpdateDSMInformation(archiveFilePath, componentCollection);

            return ErrorResponse.Handled;
        }
    }
}
