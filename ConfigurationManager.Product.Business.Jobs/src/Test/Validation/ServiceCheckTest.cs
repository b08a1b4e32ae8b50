/*
 * Runs ServiceCheck with and without a service-name argument inside a DependencyManager scope for
 * the installed product version. The error case depends on the named service actually running on
 * the test machine, so its outcome varies with the environment.
 */
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Responses;
using ConfigurationManager.Business.Services.Inputs;
using ConfigurationManager.Business.Services.Outputs;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Validation;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ConfigurationManager.Business.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceProcess;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Test.Validation
{
    [ExcludeFromCodeCoverage]
    [TestClass()]
    public class ServiceCheckTest
    {
        /// <summary>
        /// Used by the error test only: Execute treats each Value as a service name to look up.
        /// </summary>
        IList<Argument> argument = new List<Argument>
            {
                new Argument
                    {
                        Value = "AServiceWhichIsRunningOnTheMachine"
                    }
            };

        [TestMethod()]
        [ExpectedException(typeof(SystemException), "One of the CYMEVIA application services is running. Stop the services before starting migration.")]
        public void ServiceCheck_ExecuteTest_Error()
        {
            using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                var serviceCheck = new ServiceCheck("ConfigurationManager.Product.Business.Jobs.Validation", "ServiceCheck", argument);
                serviceCheck.Execute(new ComponentCollection<Component>(), new CancellationTokenSource());
            }
        }

        [TestMethod()]
        public void ServiceCheck_ExecuteTest_Success()
        {
            using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                // Built without arguments; the test passes as long as Execute returns without
                // throwing.
                var serviceCheck = new ServiceCheck("ConfigurationManager.Product.Business.Jobs.Validation", "ServiceCheck");
                serviceCheck.Execute(new ComponentCollection<Component>(), new CancellationTokenSource());
            }
        }
    }
}
