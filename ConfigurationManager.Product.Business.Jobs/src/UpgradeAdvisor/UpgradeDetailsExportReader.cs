/*
 * Saves the whole component collection as JSON inside the archive being built, so it can be loaded
 * again later. Commit creates an "UpgradeAdvisor" folder under the archive path if needed and
 * writes the serialized collection to "UpgradeAdvisorDetails.json" there. UpgradeAdvisorHandler
 * reads the same relative path back.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Readers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor
{
    [Export("JobsNameSpace", typeof(ReaderJobBase)), PartCreationPolicy(CreationPolicy.NonShared)]
    internal class UpgradeDetailsExportReader : ReaderJobBase
    {
        public UpgradeDetailsExportReader(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public UpgradeDetailsExportReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName)
        {
        }

        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archivePath, CancellationTokenSource cts)
        {
            // A null collection writes nothing, yet Commit still reports Success.
            if (componentCollection != null)
            {
                string advisorInfoLocation = Path.Combine(archivePath, "UpgradeAdvisor");
                if (!STIOHelper.DirectoryExists(advisorInfoLocation))
                {
                    STIOHelper.CreateDirectory(advisorInfoLocation);
                }

                // Disposing the writer at the end of the using block flushes the JSON to the file.
                using (StreamWriter w = STIOHelper.GetStreamWriter(Path.Combine(advisorInfoLocation, "UpgradeAdvisorDetails.json")))
                {
                    // Every component is serialized, including the version components, so the
                    // loader gets back the complete collection.
                    w.Write(JsonConvert.SerializeObject(componentCollection));
                }
            }

            return ErrorResponse.Success;
        }
    }
}
