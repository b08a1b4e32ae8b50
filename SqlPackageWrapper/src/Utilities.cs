/*
 * Builds sqlpackage.exe command lines and runs the tool as a child process for the wrapper class.
 * Connection strings and argument fragments come from format templates. Every value placed inside
 * quotes first goes through EscapeArgument, so embedded quotes and trailing backslashes survive
 * Windows command-line parsing. CallSqlPackage captures both output streams, waits for the process
 * to exit and for each stream to end, then turns a nonzero exit code into an exception. Lookup
 * methods map each DatabaseType to its dacpac, publish profile, variables and file folder under an
 * installation folder.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Linq;
using System.IO;

namespace SqlPackageWrapper
{
  /// <summary>
  /// Members are numbered from 1; each GetDefault lookup falls back to an empty string or null for
  /// any value outside these four.
  /// </summary>
  public enum DatabaseType
  {
    ION_Data = 1,
    ION_Network = 2,
    ION_SystemLog = 3,
    ApplicationModules = 4
  }

  /// <summary>
  /// Only Publish and Script are used by the builders below; the value is inserted after /Action:.
  /// </summary>
  public static class SqlPackageActions
  {
    public const string Extract = "Extract";
    public const string Export = "Export";
    public const string Import = "Import";
    public const string Publish = "Publish";
    public const string DeployReport = "DeployReport";
    public const string DriftReport = "DriftReport";
    public const string Script = "Script";
  }
  /// <summary>
  /// Each template ends with a space, so fragments appended one after another stay separate
  /// arguments.
  /// </summary>
  [ComVisible(false)]
  public static class SqlPackageArguments
  {
    public const string Action = "/Action:{0} ";
    public const string SourceFile = "/SourceFile:\"{0}\" ";
    public const string TargetConnectionString = "/TargetConnectionString:\"{0}\" ";
    public const string TargetPassword = "/TargetPassword:\"{0}\" ";
    public const string TargetUser = "/TargetUser:\"{0}\" ";
    public const string Profile = "/Profile:\"{0}\" ";
    public const string AllowIncompatiblePlatform = "/p:AllowIncompatiblePlatform={0} ";
    public const string Variable = "/Variables:{0}=\"{1}\" ";
    public const string OutputPath = "/OutputPath:\"{0}\" ";
  }
  [ComVisible(false)]
  public class Utilities
  {
    /// <summary>
    /// Pooling is turned off in both templates; Initial Catalog is left empty when no database name
    /// is given.
    /// </summary>
    const string WindowsAuthConnectionString = "Data Source={0};Initial Catalog={1};Integrated Security=true;Pooling=False;";
    const string SqlAuthConnectionString = "Data Source={0};Initial Catalog={1};User Id={2};Password={3};Pooling=False";
    /// <summary>
    /// Relative path that GetSqlPackagePath appends to the chosen Program Files folder.
    /// </summary>
    const string SqlPackageFolder = "Microsoft SQL Server\\110\\DAC\\bin\\sqlpackage.exe";

    public static string SqlPackagePath
    {
      // The path is recomputed on every read from the current environment variables.
      get { return GetSqlPackagePath(); }
    }

    public static string VariablesToString(Dictionary<string, string> variables)
    {
      var builder = new StringBuilder();
      // A null dictionary adds no /Variables switches at all.
      if (variables == null)
        return builder.ToString();

      foreach (string variableName in variables.Keys)
      {
        // {"DataFilePath": "D:\Archives"} produces /Variables:DataFilePath="D:\Archives" followed
        // by a trailing space; the switches follow the dictionary's key order.
        builder.AppendFormat("/Variables:{0}=\"{1}\" ", variableName, EscapeArgument(variables[variableName]));
      }

      return builder.ToString();
    }

    public static string BuildConnectionString(string serverInstance, string userName = "", string password = "", string databaseName="")
    {
      // ("srv", "", "", "db") yields "Data Source=srv;Initial Catalog=db;Integrated
      // Security=true;Pooling=False;"; the password is ignored when there is no user.
      if (string.IsNullOrEmpty(userName))
        return string.Format(WindowsAuthConnectionString, serverInstance, databaseName);
      else
        if (!string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password))
          throw new ArgumentException("Password cannot be empty.");

      return string.Format(SqlAuthConnectionString, serverInstance, databaseName, userName, password);
    }

    public static string BuildPublishCommandLine(string dacpacFilePath, string connectionString, string profileFilePath, string databaseName, Dictionary<string, string> variables = null)
    {
      return BuildCommandLine(SqlPackageActions.Publish, dacpacFilePath, connectionString, profileFilePath, databaseName, variables);
    }

    public static string BuildScriptCommandLine(string dacpacFilePath, string connectionString, string profileFilePath, string outputFilePath, string databaseName, Dictionary<string, string> variables = null)
    {
      return BuildCommandLine(SqlPackageActions.Script, dacpacFilePath, connectionString, profileFilePath, databaseName, variables, outputScriptFilePath: outputFilePath);
    }

    /// <summary>
    /// Returns true on success and throws in every other case, so no caller ever receives false.
    /// </summary>
    public static bool CallSqlPackage(string arguments)
    {
      try
      {
        // Both event handlers capture this anonymous object and append to its two builders from
        // their own callbacks.
        var result = new
        {
          standardOutput = new StringBuilder(),
          standardError = new StringBuilder()
        };

        using (AutoResetEvent standardOutputReady = new AutoResetEvent(false), standardErrorReady = new AutoResetEvent(false))
        using (Process process = new Process())
        {
          process.StartInfo.UseShellExecute = false;
          process.StartInfo.RedirectStandardError = true;
          process.StartInfo.RedirectStandardInput = true;
          process.StartInfo.RedirectStandardOutput = true;
          process.StartInfo.CreateNoWindow = true;
          process.StartInfo.FileName = SqlPackagePath;
          process.StartInfo.Arguments = arguments;
          process.OutputDataReceived += (sender, e) =>
          {
            // A null line marks the end of that stream; the event tells the waiting thread that no
            // more output will arrive.
            if (e.Data == null)
            {
              standardOutputReady.Set();
            }
            else
            {
              result.standardOutput.AppendLine(e.Data);
            }
          };

          process.ErrorDataReceived += (sender, e) =>
          {
            if (e.Data == null)
            {
              standardErrorReady.Set();
            }
            else
            {
              result.standardError.AppendLine(e.Data);
            }
          };

          process.Start();
          process.BeginOutputReadLine();
          process.BeginErrorReadLine();
          // The process exit comes first, then both end-of-stream signals, so standardError is
          // complete before it is read below.
          process.WaitForExit();

          standardOutputReady.WaitOne();
          standardErrorReady.WaitOne();

          // A nonzero exit code uses the collected stderr text as the message, which the catch
          // block below wraps again.
          if (process.ExitCode != 0)
          {
            throw new InvalidOperationException(result.standardError.ToString());
          }
        }
      }
      catch (Exception ex)
      {
        // Every failure, including a missing executable or a failed start, is rethrown as
        // InvalidOperationException with the original message appended after the prefix.
        throw new InvalidOperationException(string.Format("An error occurred while executing SqlPackage:  {0}", ex.Message));
      }

      return true;
    }

    /// <summary>
    /// Each path is relative to systemFolder; with the default empty folder, Path.Combine leaves it
    /// relative to the working directory.
    /// </summary>
    public static string GetDefaultDacPacFilePath(DatabaseType databaseType, string systemFolder = "")
    {
      switch(databaseType)
      {
        case DatabaseType.ION_Data:
          return Path.Combine(systemFolder, @"etc\Database\Data\ION_Data.dacpac");
        case DatabaseType.ION_Network:
          return Path.Combine(systemFolder, @"etc\Database\Network\ION_Network.dacpac");
        case DatabaseType.ION_SystemLog:
          return Path.Combine(systemFolder, @"etc\Database\SystemLog\ION_SystemLog.dacpac");
        case DatabaseType.ApplicationModules:
          return Path.Combine(systemFolder, @"etc\Database\ApplicationModules\ApplicationModules.dacpac");
        default:
          return "";
      }
    }

    public static string GetDefaultProfileFilePath(DatabaseType databaseType, string systemFolder = "")
    {
      switch(databaseType)
      {
        case DatabaseType.ION_Data:
          return Path.Combine(systemFolder, @"etc\Database\Data\ION_Data.publish.xml");
        case DatabaseType.ION_Network:
          return Path.Combine(systemFolder, @"etc\Database\Network\ION_Network.publish.xml");
        case DatabaseType.ION_SystemLog:
          return Path.Combine(systemFolder, @"etc\Database\SystemLog\ION_SystemLog.publish.xml");
        case DatabaseType.ApplicationModules:
          // The ApplicationModules type uses Production.publish.xml instead of a profile named
          // after the type.
          return Path.Combine(systemFolder, @"etc\Database\ApplicationModules\Production.publish.xml");
        default:
          return "";
      }
    }

    /// <summary>
    /// All four types set the data and log folders to saveToFolder and differ only in their
    /// ReferenceData subfolder; newDatabaseName is not used in the result.
    /// </summary>
    public static Dictionary<string, string> GetDefaultVariables(DatabaseType databaseType, string newDatabaseName, string saveToFolder, string systemFolder = "")
    {
      switch(databaseType)
      {
        case DatabaseType.ION_Data:
          return new Dictionary<string, string>()
          {
            {"DataFilePath", saveToFolder},
            {"LogFilePath", saveToFolder},
            {"ReferenceDataFilesPath", Path.Combine(systemFolder, @"etc\Database\Data\ReferenceData")}
          };
        case DatabaseType.ION_Network:
          return new Dictionary<string, string>()
          {
            {"DataFilePath", saveToFolder},
            {"LogFilePath", saveToFolder},
            {"ReferenceDataFilesPath", Path.Combine(systemFolder, @"etc\Database\Network\ReferenceData")}
          };
        case DatabaseType.ION_SystemLog:
          return new Dictionary<string, string>()
          {
            {"DataFilePath", saveToFolder},
            {"LogFilePath", saveToFolder},
            {"ReferenceDataFilesPath", Path.Combine(systemFolder, @"etc\Database\SystemLog\ReferenceData")}
          };
        case DatabaseType.ApplicationModules:
          return new Dictionary<string, string>()
          {
            {"DataFilePath", saveToFolder},
            {"LogFilePath", saveToFolder},
            {"ReferenceDataFilesPath", Path.Combine(systemFolder, @"etc\Database\ApplicationModules\ReferenceData")}
          };
        default:
          return null;
      }
    }

    /// <summary>
    /// Unlike the other lookups, these paths have no etc segment and sit directly under
    /// installationFolder.
    /// </summary>
    public static string GetDefaultDatabaseFilesPath(DatabaseType databaseType, string installationFolder)
    {
      switch (databaseType)
      {
        case DatabaseType.ION_Data:
          return Path.Combine(installationFolder, @"Database\Data");
        case DatabaseType.ION_Network:
          return Path.Combine(installationFolder, @"Database\Network");
        case DatabaseType.ION_SystemLog:
          return Path.Combine(installationFolder, @"Database\SystemLog"); 
        case DatabaseType.ApplicationModules:
          return Path.Combine(installationFolder, @"Database\ApplicationModules");
        default:
          return "";
      }
    }

    private static string GetSqlPackagePath()
    {
      // path to sqlpackage.exe is [Program Files]\[SQL Server folder]\110\DAC\bin
      string programFilesPath;

      // An 8-byte IntPtr means a 64-bit process, and a set PROCESSOR_ARCHITEW6432 means a 32-bit
      // process on 64-bit Windows; both cases use the 32-bit Program Files folder.
      if (8 == IntPtr.Size || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
      {
        programFilesPath = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
      }
      else
      {
        programFilesPath = Environment.GetEnvironmentVariable("ProgramFiles");
      }

      // The result is wrapped in double quotes, so a path with spaces such as "C:\Program Files
      // (x86)\..." stays one token.
      return string.Format("\"{0}\"", Path.Combine(programFilesPath, SqlPackageFolder));
    }

    private static string EscapeArgument(string value)
    {
      // Null or empty values are returned unchanged.
      if (string.IsNullOrEmpty(value))
        return value;

      // keep quoted values intact when parsed as a command line argument
      var escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
      // The first replace doubles any backslashes before a quote and escapes the quote, so a"b
      // becomes a\"b and a\"b becomes a\\\"b. The second replace doubles trailing backslashes, so
      // C:\dir\ becomes C:\dir\\ and the closing quote added by the template is not escaped.
      return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
    }

    /// <summary>
    /// The switches come out in a fixed order: Action, an optional OutputPath, SourceFile,
    /// TargetConnectionString, Profile, then the variables. For example: /Action:Publish
    /// /SourceFile:"C:\x.dacpac" /TargetConnectionString:"..." /Profile:"..." followed by the
    /// /Variables switches.
    /// </summary>
    private static string BuildCommandLine(string action, string dacpacFilePath, string connectionString, string profileFilePath, string databaseName, Dictionary<string, string> variables, string outputScriptFilePath = "")
    {
      StringBuilder arguments = new StringBuilder();

      arguments.AppendFormat(SqlPackageArguments.Action, action);

      // OutputPath is added only for the Script action, when an output path is given.
      if (!string.IsNullOrEmpty(outputScriptFilePath))
        arguments.AppendFormat(SqlPackageArguments.OutputPath, EscapeArgument(outputScriptFilePath));

      arguments.AppendFormat(SqlPackageArguments.SourceFile, EscapeArgument(dacpacFilePath));
      // The connection string is quoted and escaped like a path, so a password containing a quote
      // still arrives as a single argument.
      arguments.AppendFormat(SqlPackageArguments.TargetConnectionString, EscapeArgument(connectionString));
      arguments.AppendFormat(SqlPackageArguments.Profile, EscapeArgument(profileFilePath));
      arguments.Append(VariablesToString(variables));

      return arguments.ToString();
    }
  }
}
