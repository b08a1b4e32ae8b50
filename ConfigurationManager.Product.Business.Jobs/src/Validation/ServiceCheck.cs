/*
 * Blocks a migration step while any service named in the job arguments is running, asking the
 * installer access service, resolved for the installed product version, about each name in turn.
 * It reports a running service by throwing rather than by returning an error response.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Readers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Validation
{
    public class ServiceCheck : ReaderJobBase
    {
        #region ctor
        public ServiceCheck(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ServiceCheck(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        #endregion

        public override ErrorResponse Execute(ComponentCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> componentCollection, CancellationTokenSource cts)
        {
            using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                IInstallerAccess installer = dependencyManager.GetService<IInstallerAccess>();

                // Any stops at the first running service, so later names are not queried once one
                // is found.
                if (Arguments.Any(arg => installer.IsServiceRunning(arg.Value)))
                {
                    // The message comes from the loc_services_not_stopped resource; callers see an
                    // exception, never a response other than NoError.
                    throw new SystemException(ResXLocalization.GetString("loc_services_not_stopped"));
                }
            }

            return ErrorResponse.NoError;
        }
    }
}
