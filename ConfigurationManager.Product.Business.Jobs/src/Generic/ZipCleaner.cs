/*
 * Recursively deletes the folder at ZipHelper's ExtractedArchivePath. The path is read from the
 * shared instance each time the job runs, and the job uses none of its parameters or arguments.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using System.Collections.Generic;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    class ZipCleaner: GenericJobbase
    {
        public ZipCleaner(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ZipCleaner(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        public override void Execute(params object[] parameters)
        {
            var extractedArchivepath = ZipHelper.Instance.ExtractedArchivePath;
            new ConfigurationManager.Framework.SharedTypes.FileHandles.STDirectoryInfo(extractedArchivepath).Delete(true);
        }
    }
}
