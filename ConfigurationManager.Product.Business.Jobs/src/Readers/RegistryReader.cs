namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    using ConfigurationManager.Business.Core;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Threading;

    /// <summary>
    /// RegistryReader class holds the list of registry values
    /// </summary>
    public class RegistryReader : ReaderJobBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryReader" /> class.
        /// </summary>
        /// <param name="jobNameSpace">The Namespace of the Job .</param>
        /// <param name="jobName">Name of the job.</param>
        /// <param name="arguments">The <see cref="IList{Argument}"/> object.</param>        
        public RegistryReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryReader" /> class.
        /// </summary>
        /// <param name="jobNameSpace">The Namespace of the Job .</param>
        /// <param name="jobName">Name of the job.</param>
        public RegistryReader(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Exports the registry hive to the archive.
        /// </summary>
        /// <param name="componentCollection">The <see cref="ComponentCollection"/></param>
        /// <param name="archiveFilePath">The <see cref="string"/></param>
        /// <param name="cts">The <see cref="CancellationTokenSource"/></param>
        /// <returns>The <see cref="ErrorResponse"/></returns>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            Component component = this.GetRequiredComponent(componentCollection);
            if (this.Arguments != null)
            {
                // Single throws unless exactly one argument is named Location. The name match is
                // case-sensitive.
                Argument filePath = this.Arguments.Single(p => p.Name.Equals("Location"));
                // The export runs before the item is recorded, so if it throws, no item is added.
                RegistryHelper.ExportZallanexHiveToXmlFile(System.IO.Path.Combine(archiveFilePath, filePath.Value));
                ComponentItem item = new ComponentItem
                {
                    Name = filePath.Value,
                    Processed = true
                };
                // The item name is the Location value, not the combined path.
                component.ComponentItems.Add(item);
            }
            else
            {
                // The component has already been created, but nothing is exported or recorded. The
                // error from NotifyError is returned.
                return NotificationHelper.NotifyError(string.Format(ResXLocalization.GetString("CME11300"), this.Name), this.Name, string.Empty, string.Empty, string.Empty);
            }

            return ErrorResponse.None;
        }

        /// <summary>
        /// Execute the Registry Job
        /// </summary>
        /// <param name="componentCollection">The <see cref="ComponentCollection"/></param>
        /// <param name="cts">The <see cref="CancellationTokenSource"/></param>
        /// <returns>The <see cref="ErrorResponse"/></returns>
        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            Component component = this.GetRequiredComponent(componentCollection);
            if (this.Arguments != null)
            {
                // Same Location rule as Commit: exactly one argument, with a case-sensitive match.
                Argument filePath = this.Arguments.Single(p => p.Name.Equals("Location"));
                ComponentItem item = new ComponentItem
                {
                    Name = filePath.Value,
                    Processed = true
                };
                // Records the item without exporting anything. Each call appends a new item, and
                // nothing here checks for an existing one, so Execute followed by Commit leaves
                // two items with the same name.
                component.ComponentItems.Add(item);
            }
            else
            {
                // With no arguments, the same error is returned as in Commit.
                return NotificationHelper.NotifyError(string.Format(ResXLocalization.GetString("CME11300"), this.Name), this.Name, string.Empty, string.Empty, string.Empty);
            }

            return ErrorResponse.None;
        }
    }
}
