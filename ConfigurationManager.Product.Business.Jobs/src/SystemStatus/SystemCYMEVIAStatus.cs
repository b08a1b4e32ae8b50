/*
 * Gathers the CYMEVIA system setup into one component by calling the SystemSetUpHelper readers in
 * a fixed sequence and appending the result to the collection shared by the jobs. Each reader gets
 * the component type as its name and contributes one item, so the item order follows the call
 * order.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Readers;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using System.Collections.Generic;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.SystemStatus
{
    internal class SystemCYMEVIAStatus : ReaderJobBase
    {
        #region ctor
        public SystemCYMEVIAStatus(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Passes null as the argument list to the base job; Execute reads no arguments, so both
        /// constructors lead to the same Execute behaviour here.
        /// </summary>
        public SystemCYMEVIAStatus(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        #endregion

        /// <summary>
        /// Collects the current setup into one "CYMEVIA System - SetUp" component, with items in the
        /// order of the helper calls below. An exception from any helper propagates before the
        /// component is added, so the collection is left unchanged.
        /// </summary>
        public override ErrorResponse Execute(ComponentCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> componentCollection, CancellationTokenSource cts)
        {
            var component = new ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component();

            // Set before the helper calls because every helper receives this value as its
            // component name.
            component.Type = "CYMEVIA System - SetUp";

            component.ComponentItems.Add(SystemSetUpHelper.GetModemInformation(component.Type));
            component.ComponentItems.Add(SystemSetUpHelper.GetConnectionScheduleInformation(component.Type));
            component.ComponentItems.Add(SystemSetUpHelper.GetSites(component.Type));
            component.ComponentItems.Add(SystemSetUpHelper.GetDevices(component.Type));
            component.ComponentItems.Add(SystemSetUpHelper.GetTranslatorFilesInformation(component.Type));
            component.ComponentItems.Add(SystemSetUpHelper.GetDatabasesAndSizes(component.Type));
            component.ComponentItems.Add(SystemSetUpHelper.GetVIPsInfo(component.Type));
            component.ComponentItems.Add(SystemSetUpHelper.GetReportsInfo(component.Type));

            componentCollection.Components.Add(component);

            // NoError is the only result; failures from the helpers surface as exceptions instead
            // of an error response.
            return ErrorResponse.NoError;
        }
    }
}
