/*
 * Describes a namespaced, named job with settable arguments and output file name, plus a
 * disk-space estimate.
 */
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Business.Cymevia.Common;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Business.Core
{
    public interface IJob
    {
        string Namespace { get; }
        string Name { get; }
        IList<Argument> Arguments { get; set; }
        string OutputFileName { get; set; }
        /// <summary>
        /// Takes the root component collection and returns the job's disk-space figures.
        /// </summary>
        JobDiskSpaceInfo GetDiskSpaceConsumption(ComponentCollection<Component> rootElement);
    }
}
