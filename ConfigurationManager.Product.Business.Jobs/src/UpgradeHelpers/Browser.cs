/*
 * Collects facts about an installed system for an upgrade advisor report, and returns each fact as
 * a ComponentItem. Every SystemSetUpHelper method gives the item the caller's name, marks it
 * Processed, and adds five attributes named through ResXLocalization, always in this order:
 * DataName, DataValue, ExpectedValue, ExpectedProcedure and UpgradeAdvisorItemType. Only DataValue
 * varies between methods. It comes from SQL queries on the ION_Network or ION_Data connections,
 * from the translators folder, or from the VIP host list. ExpectedValue and ExpectedProcedure stay
 * empty, and the item type is always Information.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Data;
using System.Data.SqlClient;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Constants;
using Newtonsoft.Json.Linq;
using System.ServiceProcess;
using Microsoft.Win32;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeHelpers
{
    /// <summary>
    /// Plain holder for a browser's name and version, with no logic of its own.
    /// </summary>
    internal class Browser
    {
        public string Name { get; set; }

        public string Version { get; set; }
    }

    /// <summary>
    /// Plain holder for a SQL Server instance's name, edition and product level.
    /// </summary>
    internal class Sqlserver
    {
        public string Name { get; set; }

        public string Edition { get; set; }

        public string ProductLevel { get; set; }
    }

    /// <summary>
    /// Because this class is declared in the namespace, the name OperatingSystem here resolves to
    /// it and not to System.OperatingSystem.
    /// </summary>
    internal class OperatingSystem
    {
        public string Caption { get; set; }

        public string CSDVersion { get; set; }
        public string OSArchitecture { get; set; }
    }

    /// <summary>
    /// Plain holder for a .NET Framework version and its service pack.
    /// </summary>
    internal class DotNetFrameWork
    {
        public string Version { get; set; }
        public string ServicePack { get; set; }
    }

    /// <summary>
    /// Stateless group of static builders. The methods share no fields and each creates its own
    /// helper or connection, so they can be called in any order.
    /// </summary>
    internal class SystemSetUpHelper
    {
        #region Public Methods

        /// <summary>
        /// Counts channels grouped by Description. The inner join with vPMCChannel means only
        /// channels that appear in that view are counted. Each group becomes one line of the form
        /// "Description : count", so two groups give two lines. No exception is caught, so a failed
        /// query reaches the caller and no item is returned.
        /// </summary>
        public static ComponentItem GetModemInformation(string componentName)
        {
            // Component
            var component = new ComponentItem {Name = componentName, Processed = true};
            var dataNameAttribute = new ItemAttribute {Name = ResXLocalization.GetString("DataName"), Value = "Modems"};
            // Component Atrribute
            component.Attributes.Add(dataNameAttribute);

            var helper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            var builder = new StringBuilder();
            using (var dataTable = helper.ExecuteQuery("SELECT a.Description, COUNT(*) as count FROM [ION_Network].[dbo].[Channel] a INNER JOIN  [ION_Network].[dbo].[vPMCChannel] b ON b.ID = a.ID group by Description",
                "ION_Network"))
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // The query names the column count, but DataColumnCollection falls back to a
                    // case-insensitive match when there is no exact one, so "Count" still finds
                    // it.
                    builder.AppendFormat(@"{0} : {1}", row["Description"].ToString(), row["Count"].ToString());
                    builder.AppendLine();
                }
            }
            // Data Value
            var dataValueAtrribute = new ItemAttribute {Name = ResXLocalization.GetString("DataValue"), Value = builder.ToString()};
            // ExpectedValue
            var expectedValueAtrribute = new ItemAttribute {Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty};
            // ExpectedProcedure
            var expectedProcedureAttribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty };
            var upgrdaeItemTypeAttribute = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };

            component.Attributes.Add(dataValueAtrribute);
            component.Attributes.Add(expectedValueAtrribute);
            component.Attributes.Add(expectedProcedureAttribute);
            component.Attributes.Add(upgrdaeItemTypeAttribute);
            return component;
        }

        /// <summary>
        /// Reports how many rows vPMCSiteConnection holds. Failures are caught and written to the
        /// file log with Error severity, so the item is still returned. If the query never
        /// completed, DataValue is "0".
        /// </summary>
        public static ComponentItem GetConnectionScheduleInformation(string componentName)
        {
            // Component
            var component = new ComponentItem {Name = componentName, Processed = true};
            var dataNameAttribute = new ItemAttribute { Name = ResXLocalization.GetString("DataName"), Value = "Connection Schedules" };
            // Component Atrribute
            component.Attributes.Add(dataNameAttribute);
            int value = 0;
            try
            {
                string connectionKey = "ION_Network";
                var helper = new SqlHelper(EnterpriseUtilities.GetConnectionString(connectionKey));
                string sqlQuery = "SELECT * FROM vPMCSiteConnection";
                var dataTable = helper.ExecuteQuery(sqlQuery, connectionKey);
                // Only the row count is used here; none of the selected columns are read.
                value = Convert.ToInt32(dataTable.Rows.Count);
            }
            catch (Exception ex)
            {
                // Log the exception
                Log log = new Log
                      {
                          DateTime = DateTime.Now,
                          LogType = LogType.FileLog,
                          Message = ex.Message,
                          Module = Module.Jobs,
                          Severity = LogSeverity.Error
                      };
                // After logging, execution falls through so the item is still built with the
                // default value.
                Logger.Instance.Write(log);
            }
            // Data Value
            var dataValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("DataValue"), Value = value.ToString() };
            // ExpectedValue
            var expectedValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty };
            // ExpectedProcedure
            var expectedProcedureAttribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty };
            var upgrdaeItemTypeAttribute = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };

            component.Attributes.Add(dataValueAtrribute);
            component.Attributes.Add(expectedValueAtrribute);
            component.Attributes.Add(expectedProcedureAttribute);
            component.Attributes.Add(upgrdaeItemTypeAttribute);
            return component;
        }
        
        /// <summary>
        /// Counts ports per entity-class display name and writes one "DisplayName : count" line per
        /// class. The DataName attribute is created after the query here, but it is still added
        /// first, so the attribute order matches the other items. Query errors reach the caller.
        /// </summary>
        public static ComponentItem GetSites(string componentName)
        {
            var component = new ComponentItem {Name = componentName,Processed=true };
            var helper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            var builder = new StringBuilder();
            using (var dataTable = helper.ExecuteQuery("SELECT b.DisplayName,COUNT(*) as Count FROM [ION_Network].[dbo].Port a INNER JOIN EntityClass b on a.EntityClassID=b.ID  group by b.DisplayName",
                "ION_Network"))
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    builder.AppendFormat(@"{0} : {1}", row["DisplayName"].ToString(), row["Count"].ToString()); 
                    builder.AppendLine();
                }
            }
            // Data Name Attribute

            var dataName = new ItemAttribute {Name = ResXLocalization.GetString("DataName"), Value = "Sites"}; 
            
            //Data value Attribute
          
            var DataValue = new ItemAttribute {Name = ResXLocalization.GetString("DataValue"), Value = builder.ToString()}; 
            
            //Excepted Value

            var ExceptedValue= new ItemAttribute {Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty}; 

            //Excepted Procedure
           
            var ExceptedProcedure= new ItemAttribute { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty };
            var upgrdaeItemType = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };

            component.Attributes.Add(dataName);
            component.Attributes.Add(DataValue);
            component.Attributes.Add(ExceptedValue);
            component.Attributes.Add(ExceptedProcedure);
            component.Attributes.Add(upgrdaeItemType);
            return component;
        }
        /// <summary>
        /// Counts devices per device-type display name and writes one "DisplayName : count" line
        /// per type. If there are no devices, DataValue is an empty string. Query errors reach the
        /// caller.
        /// </summary>
        public static ComponentItem GetDevices(string componentName)
        {
            var component = new ComponentItem {Name = componentName,Processed=true };
            var helper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            var builder = new StringBuilder();
            using (var dataTable = helper.ExecuteQuery("select b.DisplayName ,count(1)as Count from [ION_Network].[dbo].[Device] a inner join [dbo].[DeviceType] b on a.DeviceTypeID=b.ID group by DisplayName", "ION_Network"))
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    builder.AppendFormat(@"{0} : {1}",row["DisplayName"].ToString(), row["Count"].ToString()); 
                    builder.AppendLine();
                }
            }
            // Data Name Attribute

            var dataName = new ItemAttribute {Name = ResXLocalization.GetString("DataName"), Value = "Number and Type of Devices"}; 
            
            //Data value Attribute
          
            var DataValue = new ItemAttribute {Name = ResXLocalization.GetString("DataValue"), Value = builder.ToString()}; 
            
            //Excepted Value

            var ExceptedValue= new ItemAttribute {Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty}; 

            //Excepted Procedure
           
            var ExceptedProcedure= new ItemAttribute {Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty}; 

            // Data Analysis Status
            var upgrdaeItemType = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };
            component.Attributes.Add(dataName);
            component.Attributes.Add(DataValue);
            component.Attributes.Add(ExceptedValue);
            component.Attributes.Add(ExceptedProcedure);
            component.Attributes.Add(upgrdaeItemType);

            return component;
        }
        /// <summary>
        /// Lists the file names in the translators folder under the product location, which is read
        /// from the registry. Each name is followed by a newline. If the folder does not exist,
        /// DataValue is empty. Exceptions raised while reading the registry value or the folder are
        /// logged, and any names gathered before the failure are kept.
        /// </summary>
        public static ComponentItem GetTranslatorFilesInformation(string componentName)
        {
            // Component
            var component = new ComponentItem { Name = componentName, Processed = true };
            var dataNameAttribute = new ItemAttribute { Name = ResXLocalization.GetString("DataName"), Value = "Translators" };
            // Component Atrribute
            component.Attributes.Add(dataNameAttribute);

            StringBuilder builder = new StringBuilder();
            try
            {
                // Get the Translator files
                DirectoryInfo translatorDir = new DirectoryInfo(string.Format(@"{0}\{1}", RegistryHelper.GetProductRegValue("Location"), @"config\translators"));
                if (translatorDir.Exists)
                {
                    // GetFiles returns only the files directly inside the folder; subfolders and
                    // their contents are not listed.
                    FileInfo[] translatorFiles = translatorDir.GetFiles();
                    foreach (var item in translatorFiles)
                    {
                        builder.Append(string.Format(item.Name, item.Name));
                        builder.Append(Environment.NewLine);
                    }
                }
            }
            catch (Exception ex)
            {
                Log log = new Log
                      {
                          DateTime = DateTime.Now,
                          LogType = LogType.FileLog,
                          Message = ex.Message,
                          Module = Module.Jobs,
                          Severity = LogSeverity.Error
                      };
                Logger.Instance.Write(log);
            }
            // Data Value
            var dataValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("DataValue"), Value = builder.ToString() };
            // ExpectedValue
            var expectedValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty };
            // ExpectedProcedure
            var expectedProcedureAttribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty };
            // Data Analysis Status
            var upgrdaeItemTypeAttribute = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };

            component.Attributes.Add(dataValueAtrribute);
            component.Attributes.Add(expectedValueAtrribute);
            component.Attributes.Add(expectedProcedureAttribute);
            component.Attributes.Add(upgrdaeItemTypeAttribute);
            return component;
        }

        /// <summary>
        /// Runs sp_spaceused with no arguments on the ION_Data connection. Without arguments, SQL
        /// Server reports on the whole current database, and the database_size column of its first
        /// result set becomes the DataValue. Nothing is caught, so a connection or command failure
        /// reaches the caller.
        /// </summary>
        public static ComponentItem GetDatabasesAndSizes(string componentName)
        {
            var component = new ComponentItem {Name = componentName,Processed=true };
            // Data Name Attribute

            var dataName = new ItemAttribute {Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_IONDATABASESIZE_INFO")}; 
            string connection = EnterpriseUtilities.GetConnectionString("ION_Data");
            
            //Data value Attribute
            StringBuilder dataValue=new StringBuilder();
            using (SqlConnection con = new SqlConnection(connection))
            using (SqlCommand cmd = new SqlCommand("sp_spaceused",con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // The connection is opened only here and is closed when the using blocks dispose
                // it, even if reading throws.
                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first result set is read. If it held several rows, their sizes
                    // would be joined with no separator.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            dataValue.Append(reader["database_size"]);
                        }
                    }
                }
            }
            // Data value Attribute
            var dataValueAttribute = new ItemAttribute { Name = ResXLocalization.GetString("DataValue"), Value = dataValue.ToString() };
            
            //Excepted Value

            var ExceptedValue= new ItemAttribute {Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty}; 

            //Excepted Procedure
           
            var ExceptedProcedure= new ItemAttribute {Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty}; 

            // Data Analysis Status
            var upgrdaeItemType = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };
            component.Attributes.Add(dataName);
            component.Attributes.Add(dataValueAttribute);
            component.Attributes.Add(ExceptedValue);
            component.Attributes.Add(ExceptedProcedure);
            component.Attributes.Add(upgrdaeItemType);

            return component;
        }
        
        /// <summary>
        /// Counts the VIP hosts returned by EnterpriseUtilities.GetVIPInfo(true). The local machine
        /// name is fetched first through the installer access service, because each table row
        /// replaces that name inside the VIP name. Only the number of rows reaches DataValue.
        /// </summary>
        public static ComponentItem GetVIPsInfo(string componentName)
        {
            // Component
            ComponentItem component = new ComponentItem { Name = componentName, Processed = true };
            var dataNameAttribute = new ItemAttribute { Name = ResXLocalization.GetString("DataName"), Value = "VIPs" };
            // Component Atrribute
            component.Attributes.Add(dataNameAttribute);
            string machineName;
            IEnumerable<string> vipHosts = null;
            DataTable vipHostTable = null;
            // The dependency manager is created for the installed product version and disposed as
            // soon as the machine name has been read. The service is not used outside this block.
            using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                IInstallerAccess installerAccessService = dependencyManager.GetService<IInstallerAccess>();
                machineName = installerAccessService.GetMachineName();
            }
            vipHosts = EnterpriseUtilities.GetVIPInfo(true);
            // The four columns hold the VIP name, the machine name, and two copies of the VIP name
            // with the machine name replaced. None of these columns reach the attributes.
            vipHostTable = new DataTable("VIP");
            vipHostTable.Columns.Add(Constants.NAME_COL);
            vipHostTable.Columns.Add(Constants.MACHINE_NAME_COL);
            vipHostTable.Columns.Add(Constants.DISPLAY_NAME_COL);
            vipHostTable.Columns.Add(Constants.SYSTEM_NAME_COL);
            foreach (string VIPName in vipHosts)
            {
                // Every occurrence of the machine name in the VIP name is replaced with the text
                // of Constants.MACHINE_NAME_COL. string.Replace throws when machineName is null or
                // empty, so a usable machine name is needed whenever any VIP host is returned.
                // Duplicate VIP names become separate rows and each one is counted.
                vipHostTable.Rows.Add(new object[] { VIPName, machineName, VIPName.ToString().Replace(machineName, Constants.MACHINE_NAME_COL), VIPName.ToString().Replace(machineName, Constants.MACHINE_NAME_COL) });
            }
            // Data Value
            var dataValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("DataValue"), Value = vipHostTable.Rows.Count.ToString() };
            // ExpectedValue
            var expectedValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty };
            // ExpectedProcedure
            var expectedProcedureAttribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty };
            // Data Analysis Status
            var upgrdaeItemTypeAttribute = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };

            component.Attributes.Add(dataValueAtrribute);
            component.Attributes.Add(expectedValueAtrribute);
            component.Attributes.Add(expectedProcedureAttribute);
            component.Attributes.Add(upgrdaeItemTypeAttribute);

            return component;
        }
        
        /// <summary>
        /// Adds the number of installed report templates to the number of saved reports. Saved
        /// reports are those with ReportType 4, a non-empty DisplayName and an owner other than
        /// ION_E_SYSTEM. For example, 12 templates and 5 such reports give "17". Query errors reach
        /// the caller.
        /// </summary>
        public static ComponentItem GetReportsInfo(string componentName)
        {
            // Component
            var component = new ComponentItem { Name = componentName, Processed = true };
            var dataNameAttribute = new ItemAttribute { Name = ResXLocalization.GetString("DataName"), Value = "Number Of Installed and Saved Reports" };
            // Component Atrribute
            component.Attributes.Add(dataNameAttribute);

            var helper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            StringBuilder builder = new StringBuilder();
            int count = 0;

            string installed = @"SELECT '' AS 'Name', [Location] AS 'Path',CASE WHEN [System]=0 THEN 'No' ELSE 'Yes' END AS 'System Report' FROM RPT_ReportTemplate";
            DataTable dataReportsInstalled = helper.ExecuteQuery(installed, "ION_Network");
            count = dataReportsInstalled.Rows.Count;
            // Users is joined with LEFT JOIN, but the Username filter still drops reports whose
            // owner has no matching user, because NULL <> 'ION_E_SYSTEM' is not true. Those
            // reports are not counted.
            string saveReports = @"SELECT R.ReportID AS 'ID',R.[Revision] AS 'Revision',R.[DisplayName] AS 'Name',R.[SubFolder] AS 'Folder', U.Username AS 'Owner' FROM RPT_Report R LEFT JOIN Users U ON R.Owner=U.UserID WHERE R.ReportType=4 AND U.Username<>'ION_E_SYSTEM' AND DisplayName<>'' ORDER BY R.DisplayName";
            DataTable dataReportsSaved = helper.ExecuteQuery(saveReports, "ION_Network");
            // Only the row counts of the two tables are used; the selected columns such as Path,
            // Folder and Owner are never read.
            count = dataReportsSaved.Rows.Count + count;

            // Data Value
            var dataValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("DataValue"), Value = count.ToString() };
            // ExpectedValue
            var expectedValueAtrribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty };
            // ExpectedProcedure
            var expectedProcedureAttribute = new ItemAttribute { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty };
            // Data Analysis Status
            var upgradeItemTypeAttribute = new ItemAttribute { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() };

            component.Attributes.Add(dataValueAtrribute);
            component.Attributes.Add(expectedValueAtrribute);
            component.Attributes.Add(expectedProcedureAttribute);
            component.Attributes.Add(upgradeItemTypeAttribute);

            return component;
        }
        #endregion
    }
}
