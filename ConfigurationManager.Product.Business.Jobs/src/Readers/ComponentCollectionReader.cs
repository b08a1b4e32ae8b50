/*
 * Reader job whose commit step turns the whole component collection into JSON. It writes that JSON
 * to a file in the archive directory, and the file's name is the OutputFileName that the base job
 * supplies.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Framework.SharedTypes.Log;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;


namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    internal class ComponentCollectionReader : ReaderJobBase
    {
        #region Constructors

        public ComponentCollectionReader(string jobNameSpace, string jobName, IList<Argument> arguments) : base (jobNameSpace,jobName,arguments)
        {
        }

        public ComponentCollectionReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Here archivePath is treated as a directory, because OutputFileName is joined onto it
        /// with Path.Combine. The using block disposes the writer before Success is returned, so by
        /// then the JSON is flushed and the file is closed. Errors from opening or writing the file
        /// reach the caller as exceptions.
        /// </summary>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archivePath, CancellationTokenSource cts)
        {
            using (StreamWriter writer = STIOHelper.GetStreamWriter(Path.Combine(archivePath, OutputFileName)))
            {
                writer.Write(componentCollection.GetJSON());
            }
            return ErrorResponse.Success;
        }
        #endregion

    }
}
