/*
 * Fills a component collection from a database query. ComponentReader reads its required Query and
 * Database arguments and runs the query through SqlHelper with the connection string for that
 * database. ProcessDataTable can then rewrite the resulting table, and the table goes to
 * AddConfigurationItem. ProcessDataTable does nothing in the base class. ComponentXMLReader
 * overrides it so that each row whose Name holds XML is replaced by the text of one element chosen
 * by an XPath argument.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    public class ComponentReader : GenericJobbase
    {
        public ComponentReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ComponentReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        public override void Execute(params object[] parameters)
        {
            var componentCollection = parameters[0] as ComponentCollection<Component>;
            var currentWorkingPath = parameters[1].ToString();
            var operationType = (ConfigurationManagerOperation)parameters[2];
            var cts = parameters[3] as CancellationTokenSource;

            // Single throws when no argument is named Query or Database, or when either name
            // appears more than once.
            var queryArgument = Arguments.Single(p => p.Name.Equals("Query"));
            var databaseArgument = Arguments.Single(p => p.Name.Equals("Database"));

            var databaseSuitabilityHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString(databaseArgument.Value));
            var dataset = databaseSuitabilityHelper.ExecuteQuery(queryArgument.Value, databaseArgument.Value);
            // ProcessDataTable runs before AddConfigurationItem, so any rows it rewrites are what
            // end up in the collection.
            ProcessDataTable(dataset);
            AddConfigurationItem(componentCollection, dataset, false, cts);
        }

        public virtual void ProcessDataTable(DataTable dt)
        {
        }
    }

    public class ComponentXMLReader : ComponentReader
    {
        public ComponentXMLReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ComponentXMLReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// The table must have a Name column, and XmlNodeToProcess must be present exactly once.
        /// Empty Name values and rows whose XPath selects nothing keep their original text. For
        /// example, Name "&lt;a&gt;&lt;b&gt;x&lt;/b&gt;&lt;/a&gt;" with XmlNodeToProcess "/a/b"
        /// becomes "x". The element's Value joins all text beneath it.
        /// </summary>
        public override void ProcessDataTable(DataTable dt)
        {
            Func<Argument, bool> processNodeFunction = p => p.Name.Equals("XmlNodeToProcess");
            var nodeToProcess = Arguments.Single(processNodeFunction);
            foreach (DataRow row in dt.Rows)
            {
                var xmlText = row["Name"].ToString();
                if (xmlText != string.Empty)
                {
                    // DTDs are ignored and no resolver is set, so a DOCTYPE in a row's text is
                    // skipped instead of being processed or fetched.
                    var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                    using (var xmlReader = XmlReader.Create(new System.IO.StringReader(xmlText), readerSettings))
                    {
                        var xDoc = XDocument.Load(xmlReader);
                        var xmlNode = xDoc.XPathSelectElement(nodeToProcess.Value);
                        if (xmlNode != null)
                        {
                            row["Name"] = xmlNode.Value;
                        }
                    }
                }
            }
        }
    }
}
