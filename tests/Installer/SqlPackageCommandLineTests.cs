/*
 * Checks the strings SqlPackageWrapper.Utilities builds for sqlpackage.exe. These are connection
 * strings for Windows and SQL authentication, and publish and script command lines assembled from
 * the product's default dacpac, profile and variables. The expected values are spelled out in
 * full, so any change to argument order, quoting or trailing spaces fails the tests. A last test
 * checks the error raised when the tool can't run.
 */
using System;
using System.IO;
using SqlPackageWrapper;
using Xunit;

namespace ConfigurationManager.Tests.Setup
{
    /// <summary>
    /// 018: the sqlpackage.exe command lines and connection strings SqlPackageWrapper builds.
    /// </summary>
    public class SqlPackageCommandLineTests
    {
        [Fact]
        public void PublishCommandLine_ForArchiveDatabase_UsesProductDefaultsAndWindowsAuthentication()
        {
            // A relative system folder keeps the expected paths independent of the machine.
            // Path.Combine is used on both sides so the separators match.
            string system = Path.Combine("PME", "system");
            // The named argument leaves out user and password, which gives the Integrated Security
            // form asserted below.
            string connection = SqlPackageWrapper.Utilities.BuildConnectionString(@"SQLHOST\ION", databaseName: "Archive01");

            string commandLine = SqlPackageWrapper.Utilities.BuildPublishCommandLine(
                SqlPackageWrapper.Utilities.GetDefaultDacPacFilePath(DatabaseType.ION_Data, system),
                connection,
                SqlPackageWrapper.Utilities.GetDefaultProfileFilePath(DatabaseType.ION_Data, system),
                "Archive01",
                SqlPackageWrapper.Utilities.GetDefaultVariables(DatabaseType.ION_Data, "Archive01", "ArchiveFolder", system));

            Assert.Equal(@"Data Source=SQLHOST\ION;Initial Catalog=Archive01;Integrated Security=true;Pooling=False;", connection);
            // Every switch, including the last, is followed by a space. DataFilePath and
            // LogFilePath both take the folder passed to GetDefaultVariables, and the reference
            // data path is derived from the system folder.
            Assert.Equal(
                "/Action:Publish " +
                "/SourceFile:\"" + Path.Combine(system, @"etc\Database\Data\ION_Data.dacpac") + "\" " +
                "/TargetConnectionString:\"" + connection + "\" " +
                "/Profile:\"" + Path.Combine(system, @"etc\Database\Data\ION_Data.publish.xml") + "\" " +
                "/Variables:DataFilePath=\"ArchiveFolder\" /Variables:LogFilePath=\"ArchiveFolder\" " +
                "/Variables:ReferenceDataFilesPath=\"" + Path.Combine(system, @"etc\Database\Data\ReferenceData") + "\" ",
                commandLine);
        }

        [Fact]
        public void ScriptCommandLine_WithSqlAuthentication_AddsOutputPathAndEscapesQuotesAndTrailingBackslashes()
        {
            // The password holds a double quote to exercise escaping in the command line.
            string connection = SqlPackageWrapper.Utilities.BuildConnectionString("SQLHOST", "ion", "pa\"ss", "ION_Network");

            string commandLine = SqlPackageWrapper.Utilities.BuildScriptCommandLine("net.dacpac", connection, "net.publish.xml", @"C:\out\", "ION_Network");

            // In the expected output the quote in the password becomes backslash-quote. The
            // trailing backslash of C:\out\ is doubled so it doesn't escape the closing quote.
            // Unlike the Windows-authentication case, this connection string has no trailing
            // semicolon.
            Assert.Equal(
                "/Action:Script /OutputPath:\"C:\\out\\\\\" /SourceFile:\"net.dacpac\" " +
                "/TargetConnectionString:\"Data Source=SQLHOST;Initial Catalog=ION_Network;User Id=ion;Password=pa\\\"ss;Pooling=False\" " +
                "/Profile:\"net.publish.xml\" ",
                commandLine);
        }

        [Fact]
        public void SqlAuthenticationConnectionString_WithoutPassword_IsRejected()
        {
            // A user name with an empty password is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => SqlPackageWrapper.Utilities.BuildConnectionString("SQLHOST", "ion", ""));
        }

        [Fact]
        public void Publish_WhenSqlPackageCannotRun_ThrowsInvalidOperationException()
        {
            // The dacpac and profile don't exist, so the run fails. The wrapper is expected to
            // report this as InvalidOperationException with a fixed message prefix.
            var error = Assert.Throws<InvalidOperationException>(() =>
                SqlPackageWrapper.SqlPackageWrapper.PublishDatabaseWithWindowsAuth("missing.dacpac", "SQLHOST", "missing.publish.xml", "ION_Data"));

            Assert.StartsWith("An error occurred while executing SqlPackage:", error.Message);
        }
    }
}
