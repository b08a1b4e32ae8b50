/*
 * Runs a configured SQL script that replaces old server-name placeholders with current ones.
 * Commit reads the old server name and old SQL server/instance from the first item of the OS
 * component in the archive's ComponentCollection.json. It pairs them with the current computer
 * name and the @@SERVERNAME of the ION_Network database. It then runs the script against the
 * Database argument with those four substitutions. Missing data and exceptions are both turned
 * into NotifyError results instead of being thrown.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Extensions;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Microsoft.SqlServer.Management.Smo;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class ServerNameWriter : WriterJobBase
    {
        public ServerNameWriter(string jobNameSpace, string jobName, IList<Argument> arguments) 
            : base(jobNameSpace, jobName, arguments) { }

        public ServerNameWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null) { }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {           
            NotificationHelper.WriteToLog(Localization.ResXLocalization.GetString("LOG_EXECUTING_SCRIPTS"), Name, string.Empty, string.Empty, Name, LogType.Information);

            // INITIALIZATION
            var database = Arguments.GetArgumentValue("Database");         
            // Database names the target for both the connection string and the script run;
            // ScriptFile is resolved to a full path by GetScriptLocation.
            var scriptFileName = Arguments.GetArgumentValue("ScriptFile");

            var scriptFilePath = GetScriptLocation(scriptFileName);

            // Holds the reason when expected data is absent. It is reported only after the try
            // block, so data problems carry an empty error code while exceptions carry
            // UNHANDLED_EXCEPTION.
            string failureMessage = string.Empty;

            try
            {
                var snapshotServerComponentCollection = ComponentCollectionHelper.GetComponentCollectionFromFile(archiveFilePath, "ComponentCollection.json");
                var snapshotServerComponent = GetComponent(snapshotServerComponentCollection, Constants.OsJobName);
                if (snapshotServerComponent != null)
                {
                    // Only the first component item is examined; any further items are ignored.
                    var snapshotComponentItem = snapshotServerComponent.ComponentItems.FirstOrDefault();
                    if (snapshotComponentItem != null)
                    {
                        // SingleOrDefault throws if the item has two attributes with the same
                        // name, and that exception is caught below as an unhandled error.
                        var cymeviaServerName = snapshotComponentItem.Attributes.SingleOrDefault(p => p.Name.Equals(Constants.OsAttributeServerName));
                        var sqlServerNameInstance = snapshotComponentItem.Attributes.SingleOrDefault(p => p.Name.Equals(Constants.OsAttributeSqlNameInstance));

                        if (cymeviaServerName != null && sqlServerNameInstance != null)
                        {
                            var scriptArguments = new List<Tuple<string, string>>();
                            // The list is filled in place with four placeholder-to-value pairs,
                            // which are then handed to ExecuteSQLScript.
                            GetServerNamesArguments(cymeviaServerName, sqlServerNameInstance, scriptArguments);
                            var sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString(database));
                            sqlHelper.ExecuteSQLScript(scriptFilePath, scriptArguments, database);
                        }
                        else
                        {
                            failureMessage = $"{Constants.OsAttributeServerName} or {Constants.OsAttributeSqlNameInstance} attribute not found in Operation System Information.";
                        }
                    }
                    else
                    {
                        failureMessage = "Operation System Information contains no component items.";
                    }
                }
                else
                {
                    failureMessage = "Operation System Information item not found.";
                }
            }
            catch (Microsoft.SqlServer.Management.Smo.SmoException sqlExeption)
            {
                // Both SMO failures and any other exception return the ErrorResponse produced by
                // NotifyError, so Commit reports the message rather than throwing.
                return NotificationHelper.NotifyError(sqlExeption.Message, Name, string.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
            }
            catch (Exception ex)
            {
                return NotificationHelper.NotifyError(ex.Message, Name, string.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
            }

            if (!string.IsNullOrEmpty(failureMessage))
            {
                return NotificationHelper.NotifyError(failureMessage, Name, string.Empty, "", GetType().ToString());
            }

            return ErrorResponse.None;
        }

        private static void GetServerNamesArguments(ItemAttribute sourceServerInfo, ItemAttribute sqlServerInfo, List<Tuple<string, string>> scriptArguments)
        {
            // Old values come from the archived attributes and new values from the running
            // machine. For example, archived OLDHOST and current NEWHOST give
            // <OLD_CYMEVIA_SERVERNAME>=OLDHOST and <NEW_CYMEVIA_SERVERNAME>=NEWHOST.
            scriptArguments.Add(new Tuple<string, string>("<OLD_CYMEVIA_SERVERNAME>", sourceServerInfo.Value));
            scriptArguments.Add(new Tuple<string, string>("<NEW_CYMEVIA_SERVERNAME>", EnterpriseUtilities.GetComputerName()));
            scriptArguments.Add(new Tuple<string, string>("<OLD_SQL_SERVERNAME_AND_INSTANCE>", sqlServerInfo.Value));
            scriptArguments.Add(new Tuple<string, string>("<NEW_SQL_SERVERNAME_AND_INSTANCE>", GetTargetSqlServerNameAndInstance()));
        }

        private static string GetTargetSqlServerNameAndInstance()
        {
            // Always queries the ION_Network database, regardless of the Database argument passed
            // to Commit.
            var sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));

            var serverNameInstanceTable = sqlHelper.ExecuteQuery("SELECT @@SERVERNAME", "ION_Network");

            // @@SERVERNAME returns one row with one column: the server name for a default
            // instance, or server\instance for a named one. That single cell is the result.
            return serverNameInstanceTable.Rows[0][0].ToString();
        }
    }
}
