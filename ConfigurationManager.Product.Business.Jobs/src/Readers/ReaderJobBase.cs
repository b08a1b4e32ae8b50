namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    using ConfigurationManager.Business.Core;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Product.Business.Jobs.Interfaces;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// This is the base class which implements IReaderJob interface and contains common methods which can be used by its extended Reader.
    /// </summary>
    public class ReaderJobBase : IReaderJob
    {
        private readonly string name;
        private readonly string nameSpace;
        private string installationPath;
        private string outputFileName;
        /// <summary>
        /// Starts at zero bytes and NothingToProcess. The status only becomes InProgress when a
        /// file is measured, so a job that measures no file reports NothingToProcess. Nothing in
        /// this class resets the totals, so repeated measuring adds to them.
        /// </summary>
        protected JobDiskSpaceInfo jobDiskSpaceInfo = new JobDiskSpaceInfo()
        {
            DiskConsumptionInBytes = 0L,
            CalculationStatus = DiskSpaceCalculationStatus.NothingToProcess
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="ReaderJobBase" /> class.
        /// </summary>
        /// <param name="jobNameSpace">The <see cref="string" />.</param>
        /// <param name="jobName">The <see cref="string" />.</param>
        /// <param name="arguments">The <see cref="IList{Argument}" />.</param>
        public ReaderJobBase(string jobNameSpace, string jobName, IList<Argument> arguments)
        {
            this.name = jobName;
            this.nameSpace = jobNameSpace;
            this.Arguments = arguments;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReaderJobBase" /> class without arguments.
        /// </summary>
        /// <param name="jobNameSpace">The <see cref="string" />.</param>
        /// <param name="jobName">The <see cref="string" />.</param>
        public ReaderJobBase(string jobNameSpace, string jobName)
            : this(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Gets or Sets the Arguments.
        /// </summary>
        public IList<Argument> Arguments { get; set; }

        /// <summary>
        /// Commits the job output to the archive.
        /// </summary>
        /// <param name="componentCollection">The <see cref="ComponentCollection"/></param>
        /// <param name="archiveFilePath">The <see cref="string"/></param>
        /// <param name="cts">The <see cref="CancellationTokenSource"/></param>
        /// <returns>The <see cref="ErrorResponse"/></returns>
        public virtual ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            return ErrorResponse.None;
        }

        /// <summary>
        /// Gets or set Ouput file name.
        /// </summary>
        public string OutputFileName
        {
            get
            {
                return this.outputFileName;
            }

            set
            {
                this.outputFileName = value;
            }
        }

        /// <summary>
        /// Gets Job name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the Namespace of the job.
        /// </summary>
        public string Namespace
        {
            get
            {
                return this.nameSpace;
            }
        }

        /// <summary>
        /// Common method to get the full path of the Output files
        /// </summary>
        /// <param name="archivePath">The <see cref="string"/></param>
        /// <returns>The full path</returns>
        public string GetOutputFilePath(string archivePath)
        {
            // With an archive path of C:\Archive and an output name of reg.xml this gives
            // C:\Archive\reg.xml. An absolute output name replaces the archive path, and a null
            // one makes Path.Combine throw.
            return System.IO.Path.Combine(archivePath, this.outputFileName);
        }

        /// <summary>
        /// Gets installation path.
        /// </summary>
        public string InstallationPath
        {
            get
            {
                // The value is cached after the first successful read. A null, empty or whitespace
                // result is not cached, so the registry is read again on every access until a
                // value is found.
                if (string.IsNullOrWhiteSpace(this.installationPath))
                {
                    this.installationPath = RegistryHelper.GetIONRegistryValueFromLocalMachine("Location");
                }

                return this.installationPath;
            }
        }

        /// <summary>
        /// Add Component item
        /// </summary>
        /// <param name="componentCollection">The collection of Configuration Items.</param>
        /// <param name="dt">DataTable</param>
        /// <param name="addDetails">Flag</param>
        /// <param name="cts">The <see cref="CancellationTokenSource"/> object.</param>
        public virtual void AddConfigurationItem(ComponentCollection<Component> componentCollection, DataTable dt, bool addDetails, CancellationTokenSource cts)
        {
            // The component is found or created before the table is checked, so a table without a
            // Name column still leaves an empty component in the collection.
            Component configItem = this.GetRequiredComponent(componentCollection);
            if (dt.Columns.Contains("Name"))
            {
                int count = 0;
                foreach (DataRow row in dt.Rows)
                {
                    bool addItem = false;
                    // Rows are matched to existing items by position, not by name; see
                    // GetComponentItem.
                    ComponentItem item = GetComponentItem(configItem, row, dt);
                    if (item == null)
                    {
                        item = CreateComponentItem(row, out addItem);
                    }

                    // Each column becomes a string attribute. DBNull values become empty strings.
                    // Attributes are appended, so processing the same item again adds a second
                    // set.
                    if (addDetails)
                    {
                        // Narrow closure variable to avoid loop contention
                        DataRow rowClosure = row;
                        foreach (
                            ItemAttribute attr in
                                dt.Columns.Cast<DataColumn>()
                                    .Select(col => new ItemAttribute() { Name = col.ColumnName, Value = rowClosure[col].ToString() })
                                    .Where(itemAttrib => item != null))
                        {
                            item.Attributes.Add(attr);
                        }
                    }
                    else
                    {
                        // Only this branch sets Processed, which switches the progress label below
                        // from READING to SAVING. The details branch leaves the item's earlier
                        // state unchanged.
                        item.Processed = true;
                    }

                    // New items are appended at the end. The position lookup finds them again only
                    // while items and rows stay in step: a new item lands at the row's index only
                    // when the item count equals that index.
                    if (addItem)
                    {
                        configItem.ComponentItems.Add(item);
                    }

                    // Progress is 1-based: the first row of a ten-row table reports 1 of 10.
                    count++;
                    NotificationHelper.NotifyStatus(
                        configItem.Type,
                        item.Processed ? ResXLocalization.GetString("SAVING") : ResXLocalization.GetString("READING"),
                        item.Name,
                        count,
                        dt.Rows.Count,
                        cts);
                }
            }
        }

        /// <summary>
        /// Gets Component Item
        /// </summary>
        /// <param name="configItem">The <see cref="Component"/> object.</param>
        /// <param name="row">The <see cref="DataRow"/> object.</param>
        /// <param name="dt">The <see cref="DataTable"/> object.</param>
        /// <returns>The <see cref="ComponentItem"/> object.</returns>
        private static ComponentItem GetComponentItem(Component configItem, DataRow row, DataTable dt)
        {
            // Rows' ordering should be consistent in each table.
            // The reader receives each row in order, and so does the writer.
            // So, as long as the reader does not do anything that could alter
            // the row order, we can safely assume that the following will match.
            int rowIndex = dt.Rows.IndexOf(row);
            // Returns null when there are too few items for this row's position. For example, with
            // 3 items, the row at index 3 gets a new item.
            return (configItem.ComponentItems.Count > rowIndex) ? configItem.ComponentItems[dt.Rows.IndexOf(row)] : null;
        }

        /// <summary>
        /// Creates Component Item
        /// </summary>
        /// <param name="row">The <see cref="DataRow"/> object.</param>
        /// <param name="addItem">Flag to determine if the item needs to be added </param>
        /// <returns>The <see cref="ComponentItem"/> object.</returns>
        private static ComponentItem CreateComponentItem(DataRow row, out bool addItem)
        {
            ComponentItem item = new ComponentItem();
            // A DBNull name becomes an empty string.
            item.Name = row["Name"].ToString();
            addItem = true;
            return item;
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <param name="rootElement">The Component collection which will be filled by the job.</param>
        /// <param name="cts">The <see cref="CancellationTokenSource"/> object.</param>
        /// <returns>The <see cref="ErrorResponse"/></returns>
        public virtual ErrorResponse Execute(ComponentCollection<Component> rootElement, CancellationTokenSource cts)
        {
            return ErrorResponse.None;
        }

        /// <summary>
        /// Gets the reference component based on the component type. If the component does not exists, a new one is created.
        /// </summary>
        /// <param name="componentCollection">The <see cref="Component"/> collection.</param>
        /// <returns>The <see cref="Component"/> reference.</returns>
        public Component GetRequiredComponent(ComponentCollection<Component> componentCollection)
        {
            // Types are matched case-insensitively, and the first match wins. A new component
            // takes the job name as its type.
            Component component = componentCollection.Components.FirstOrDefault(c => c.Type.Equals(this.Name, StringComparison.OrdinalIgnoreCase));
            if (component == null)
            {
                component = new Component
                {
                    Type = this.Name
                };
                componentCollection.Components.Add(component);
            }

            return component;
        }

        /// <summary>
        /// This method is used to get the Disk space consumption required for the job.
        /// </summary>
        /// <param name="rootElement">The <see cref="Component"/> object.</param>
        /// <returns>The amount of disk space in bytes used by the job.</returns>
        public virtual JobDiskSpaceInfo GetDiskSpaceConsumption(ComponentCollection<Component> rootElement)
        {
            jobDiskSpaceInfo.JobName = this.Name;
            // The hook runs first. Only an InProgress status left by it is promoted to Completed.
            // NothingToProcess and any other status are returned unchanged.
            PerformAdditionalDiskSpaceComputation(rootElement);

            if (jobDiskSpaceInfo.CalculationStatus == DiskSpaceCalculationStatus.InProgress)
            {
                jobDiskSpaceInfo.CalculationStatus = DiskSpaceCalculationStatus.Completed;
            }

            return jobDiskSpaceInfo;
        }

        /// <summary>
        /// Hook for derived jobs to update the Disk consumption by the job.
        /// </summary>     
        /// <param name="rootElement">The <see cref="Component"/> object.</param>    
        protected virtual void PerformAdditionalDiskSpaceComputation(ComponentCollection<Component> rootElement)
        {
        }

        /// <summary>
        /// Common function to update the Disk consumption by the job.
        /// </summary>
        /// <param name="filePath">The <see cref="string"/> file path.</param>
        protected void ComputeAndStoreDiskSpaceConsumptionforFile(string filePath)
        {
            // The status is set before the file is read. If FileInfo.Length throws because the
            // file is missing, the status stays InProgress and no size is added.
            jobDiskSpaceInfo.CalculationStatus = DiskSpaceCalculationStatus.InProgress;
            jobDiskSpaceInfo.JobName = this.Name;
            FileInfo file = new FileInfo(filePath);
            long fileSize = file.Length;
            // Sizes accumulate across calls. Files of 1,024 and 2,048 bytes give 3,072.
            jobDiskSpaceInfo.DiskConsumptionInBytes += fileSize;
            string fileName = Path.GetFileName(filePath);
            jobDiskSpaceInfo.FileDiskSapceInfos.Add(new FileDiskSapceInfo()
            {
                FileName = fileName,
                FileFullName = filePath,
                SizeInBytes = fileSize,
            });
        }
    }
}
