/*
 * Base implementation for generic jobs. It holds the name, namespace, arguments, output file name
 * and updatable flag, and its Execute and Commit do nothing until a subclass overrides them.
 * AddConfigurationItem maps the rows of a DataTable onto the Component whose Type equals the job
 * name, creating that Component and adding it to the collection if it is absent. The n-th row is
 * paired with the n-th existing ComponentItem, and new items are created for rows beyond them.
 * With addDetails, each column becomes an attribute; otherwise items are only marked Processed. A
 * status notification is sent after each row.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Interfaces;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    public class GenericJobbase : IGenericJob
    {
        private readonly string _name;
        private readonly string _nameSpace;
        private string _outputFileName;
        private bool _isUpdatable;

        public GenericJobbase(string jobNameSpace, string jobName, IList<Argument> arguments)
        {
            _name = jobName;
            _nameSpace = jobNameSpace;
            Arguments = arguments;
        }

        public IList<Argument> Arguments { get; set; }

        public string OutputFileName
        {
            get { return _outputFileName; }
            set { _outputFileName = value; }
        }

        public virtual void Execute(params object[] parameters)
        {
        }

        public virtual void Commit(params object[] parameters)
        {
        }

        public string Name
        {
            get { return _name; }
        }

        public string Namespace
        {
            get { return _nameSpace; }
        }

        public bool IsUpdatable
        {
            get { return _isUpdatable; }
            set { _isUpdatable = value; }
        }

        public Component GetRequiredConfigItem(ComponentCollection<Component> componentCollection)
        {
            // The match against Name ignores case, and the first match wins if several components
            // share the type.
            var configItem = componentCollection.Components.FirstOrDefault(c => c.Type.Equals(Name, StringComparison.OrdinalIgnoreCase));
            if (configItem == null)
            {
                configItem = new Component {Type = Name};
                componentCollection.Components.Add(configItem);
            }
            return configItem;
        }

        private static ComponentItem GetComponentItem(Component configItem, DataRow row, DataTable dt)
        {
            // Rows pair with items by position: row 0 with item 0, and so on. If the component
            // holds 2 items and the table has 3 rows, the third row gets null here and a new item
            // is created for it.
            var index = dt.Rows.IndexOf(row);
            if (configItem.ComponentItems.Count <= index)
            {
                return null;
            }
            return configItem.ComponentItems[dt.Rows.IndexOf(row)];
        }

        /// <summary>
        /// addItem is set to true only for items created here, so AddConfigurationItem appends new
        /// items and leaves existing ones where they are.
        /// </summary>
        private static ComponentItem CreateComponentItem(DataRow row, out bool addItem)
        {
            var item = new ComponentItem();
            item.Name = row["Name"].ToString();
            addItem = true;
            return item;
        }

        public virtual void AddConfigurationItem(ComponentCollection<Component> componentCollection, DataTable dt, bool addDetails, CancellationTokenSource cts)
        {
            var configItem = GetRequiredConfigItem(componentCollection);

            // Without a "Name" column no rows are processed and no notifications are sent, but the
            // component has already been found or created above.
            if (dt.Columns.Contains("Name"))
            {
                var rowCount = 0;
                foreach (DataRow row in dt.Rows)
                {
                    var addItem = false;
                    var item = GetComponentItem(configItem, row, dt);

                    if (item == null)
                    {
                        item = CreateComponentItem(row, out addItem);
                    }

                    if (addDetails)
                    {
                        // Every column, including Name, becomes an attribute holding the cell's
                        // string value. Attributes are appended, so processing the same existing
                        // items twice adds them a second time.
                        foreach (var attr in dt.Columns.Cast<DataColumn>().Select(col => new ItemAttribute {Name = col.ColumnName, Value = row[col].ToString()}).Where(itemAttrib => item != null))
                        {
                            item.Attributes.Add(attr);
                        }
                    }
                    else
                    {
                        // Processed decides the status text below: SAVING for processed items and
                        // READING otherwise.
                        item.Processed = true;
                    }
                    if (addItem)
                    {
                        configItem.ComponentItems.Add(item);
                    }
                    rowCount++;
                    // The progress is the row's position out of the total, so the third of ten
                    // rows reports 3 of 10. cts is handed to the notifier.
                    NotificationHelper.NotifyStatus(configItem.Type, item.Processed ? ResXLocalization.GetString("SAVING") : ResXLocalization.GetString("READING"),
                                                    item.Name,
                                                    rowCount,
                                                    dt.Rows.Count, cts);
                }
            }
        }

        public JobDiskSpaceInfo GetDiskSpaceConsumption(ComponentCollection<Component> rootElement)
        {
            // No calculation is done; every job of this base type reports that the calculation
            // does not apply.
            return new JobDiskSpaceInfo
            {
                CalculationStatus = DiskSpaceCalculationStatus.CalculationNotApplicableForThisJobType
            };
        }
    }
}
