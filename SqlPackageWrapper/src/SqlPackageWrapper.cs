/*
 * Deploys or scripts a database from a .dacpac package by running sqlpackage.exe through
 * Utilities. Each public Publish or Script overload turns its server and credential arguments into
 * a connection string. It then passes that string to a private method that builds the sqlpackage
 * command line and runs it. Failures reach the caller as InvalidOperationException, not as a false
 * result. The COM entry point takes an archive .mdf path and publishes an ION_Data database named
 * after that file, with its data and log files in the file's folder.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using Interop.LANVARIAProductInfo;

namespace SqlPackageWrapper
{
  /// <summary>
  /// The class is visible to COM, but of its public methods only
  /// ScriptIONDatabaseForArchiveDtsUsingFullPath is; the four auth-specific overloads are marked
  /// invisible.
  /// </summary>
  [ComVisible(true)]
  public class SqlPackageWrapper
  {
    [ComVisible(false)]
    public static bool PublishDatabaseWithSqlAuth(string dacpacFilePath, string server, string userName, string password, string profileFilePath, string databaseName = "", Dictionary<string, string> variables = null)
    {
      // With SQL authentication, BuildConnectionString throws ArgumentException when userName is
      // set but password is empty, before sqlpackage is started.
      return PublishDatabase(dacpacFilePath, Utilities.BuildConnectionString(server, userName, password, databaseName), profileFilePath, databaseName: databaseName, variables: variables);
    }

    [ComVisible(false)]
    public static bool PublishDatabaseWithWindowsAuth(string dacpacFilePath, string server, string profileFilePath, string databaseName = "", Dictionary<string, string> variables = null)
    {
      // Leaving the user name out makes BuildConnectionString produce an Integrated Security
      // string, so the account running this process logs in.
      return PublishDatabase(dacpacFilePath, Utilities.BuildConnectionString(server, databaseName: databaseName), profileFilePath, databaseName: databaseName, variables: variables);
    }

    [ComVisible(false)]
    public static bool ScriptDatabaseWithSqlAuth(string scriptFilePath, string dacpacFilePath, string server, string userName, string password, string profileFilePath, string databaseName = "", Dictionary<string, string> variables = null)
    {
      // The script is written to scriptFilePath through the /OutputPath switch.
      return ScriptDatabase(scriptFilePath, dacpacFilePath, Utilities.BuildConnectionString(server, userName, password, databaseName), profileFilePath, databaseName: databaseName, variables: variables);
    }

    [ComVisible(false)]
    public static bool ScriptDatabaseWithWindowsAuth(string scriptFilePath, string dacpacFilePath, string server, string profileFilePath, string databaseName = "", Dictionary<string, string> variables = null)
    {
      return ScriptDatabase(scriptFilePath, dacpacFilePath, Utilities.BuildConnectionString(server, databaseName: databaseName), profileFilePath, databaseName: databaseName, variables: variables);
    }

    [ComVisible(true)]
    public static void ScriptIONDatabaseForArchiveDtsUsingFullPath(string archiveMdfFilePath)
    {
      // For "D:\Archives\Arch1.mdf" this gives "Arch1", which becomes the database name.
      var fileName = Path.GetFileNameWithoutExtension(archiveMdfFilePath);
      // For the same path this gives "D:\Archives", where the data and log files are placed.
      var parentFolder = Path.GetDirectoryName(archiveMdfFilePath);

      PublishArchiveDatabase(fileName, parentFolder);
    }

    //Publish the archive with name archiveName in the archiveFolder
    private static void PublishArchiveDatabase(string archiveName, string archiveFolder)
    {
      // The caller supplies no server address, login or password; all three come from the product
      // configuration object.
      ProductInfo pInfo = new ProductInfo();
      var user = pInfo.UserId;
      var pass = pInfo.GetPassword("{00000000-0000-0000-0000-000000000000}");
      var ipAddress = pInfo.IONMachineName;

      ProductDirectories directorySvc = new ProductDirectories();
      // This folder is the root for the default dacpac, the publish profile and the ReferenceData
      // folder of ION_Data.
      var installFolder = directorySvc.System;

      var dacPath = Utilities.GetDefaultDacPacFilePath(DatabaseType.ION_Data, installFolder);
      var profile = Utilities.GetDefaultProfileFilePath(DatabaseType.ION_Data, installFolder);
      // DataFilePath and LogFilePath both point at archiveFolder, so the published database's
      // files sit beside the archive path that was given.
      var variables = Utilities.GetDefaultVariables(DatabaseType.ION_Data, archiveName, archiveFolder, installFolder);

      // The bool result is dropped; a failed run throws out of CallSqlPackage, so this method
      // either completes or throws.
      PublishDatabaseWithSqlAuth(dacPath, ipAddress, user, pass, profile, archiveName, variables);

    }

    private static bool PublishDatabase(string dacpacFilePath, string connectionString, string profileFilePath, string databaseName="", Dictionary<string, string> variables = null)
    {
      // CallSqlPackage returns true or throws, so this result is never false.
      return Utilities.CallSqlPackage(Utilities.BuildPublishCommandLine(dacpacFilePath, connectionString, profileFilePath, databaseName, variables));
    }

    private static bool ScriptDatabase(string scriptFilePath, string dacpacFilePath, string connectionString, string profileFilePath, string databaseName="", Dictionary<string, string> variables = null)
    {
      return Utilities.CallSqlPackage(Utilities.BuildScriptCommandLine(dacpacFilePath, connectionString, profileFilePath, scriptFilePath, databaseName, variables));
    }
  }
}
