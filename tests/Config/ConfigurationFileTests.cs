/*
 * Tests reading of a sectioned provider file and of an INI file, each written into a temporary
 * folder that belongs to one test instance. The constructor creates the folder and xUnit calls
 * Dispose after each test to delete it, so no file carries over from one test to the next.
 * WriteFile puts the given lines into a file there and returns its path. That path goes to
 * Configurator, ConfigurationReader or IniConfigurationProvider. The readers need Read before
 * their properties are checked, while Configurator is checked straight after construction.
 */
using System;
using System.IO;
using ValreNex.Configuration;
using Xunit;

namespace ConfigurationManager.Tests.Config
{
    /// <summary>
    /// 001: Configuration.dat and INI files read through Configurator, ConfigurationReader and
    /// IniConfigurationProvider.
    /// </summary>
    public class ConfigurationFileTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, so separate instances and
        /// reruns never share a folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CfgFileTests." + Guid.NewGuid().ToString("N"));

        public ConfigurationFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Passing true makes the delete recursive, so every file the test wrote goes with the
            // folder.
            Directory.Delete(_folder, true);
        }

        private string WriteFile(string name, params string[] lines)
        {
            string path = Path.Combine(_folder, name);
            // WriteAllLines replaces any existing file and ends each line with a newline.
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ConfiguratorReadsSettingsAndProviderSections()
        {
            // The file mixes in a comment line, spaces around a key and its '=', and two provider
            // lines with the same assembly part. These check that whitespace is trimmed and that
            // both entries are kept in file order.
            string path = WriteFile("Configuration.dat",
                "# provider file",
                "[Settings]",
                "  ConfigurationTimeout = 45",
                "Trace=off",
                "[ConnectionProviders]",
                "ValreNex,ValreNex.Configuration.IONEnterprise.ConnectionStringProvider",
                "[ConfigurationProviders]",
                "Providers,Providers.Database",
                "Providers,Providers.Ini");

            var reader = new ConfigurationReader(path);
            reader.Read();

            // A separate Configurator reads the same file on construction, and its timeout of 45
            // comes from the padded "  ConfigurationTimeout = 45" line.
            Assert.Equal(45, new Configurator(path).ConfigurationTimeout);
            Assert.False(reader.TraceActive);
            // Each provider line splits at its comma: the part before it is AssemblyFile and the
            // rest is TypeName.
            ProviderInfo connection = Assert.Single(reader.ConnectionProviders);
            Assert.Equal("ValreNex", connection.AssemblyFile);
            Assert.Equal("ValreNex.Configuration.IONEnterprise.ConnectionStringProvider", connection.TypeName);
            Assert.Equal(new[] { "Providers.Database", "Providers.Ini" },
                Array.ConvertAll(reader.ConfigurationProviders, p => p.TypeName));
        }

        [Fact]
        public void ConfiguratorWithoutTimeoutSettingUsesDefault()
        {
            // An empty trace setting keeps tracing at its default.
            string path = WriteFile("Configuration.dat", "[Settings]", "Trace=", "[ConnectionProviders]", "ValreNex,Some.Provider");

            // The file has no ConfigurationTimeout key, so 30 is expected as the default.
            Assert.Equal(30, new Configurator(path).ConfigurationTimeout);
        }

        [Theory]
        [InlineData("[Database]", "line 2")]
        [InlineData("ConfigurationTimeout=soon", "line 2")]
        [InlineData("Unknown=1", "line 2")]
        public void BadProviderFileLineIsReportedWithItsNumber(string badLine, string expected)
        {
            string path = WriteFile("Configuration.dat", "[Settings]", badLine);

            var ex = Assert.Throws<ConfigurationProviderException>(() => new Configurator(path));
            Assert.Contains(expected, ex.Message);
        }

        [Fact]
        public void MissingProviderFileIsNotFound()
        {
            // The folder exists but no file was written to it, so construction must fail with
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => new Configurator(Path.Combine(_folder, "Configuration.dat")));
        }

        [Fact]
        public void IniProviderReadsValuesPerSectionAndMissesUnknownKeys()
        {
            // "Global=1" comes before any section and is looked up with a null section.
            // "Query=a=b" must split at its first '=' only, and the commented Server line must not
            // replace db1.
            string path = WriteFile("Settings.ini",
                "Global=1",
                "[Database]",
                "Server = db1",
                "Query=a=b",
                "# Server=commented",
                "[Other]",
                "Server=db2");
            var provider = new IniConfigurationProvider(path);
            provider.Read();

            Assert.Equal("db1", provider.GetValue("Database", "Server"));
            Assert.Equal("db2", provider.GetValue("Other", "Server"));
            Assert.Equal("a=b", provider.GetValue("Database", "Query"));
            Assert.Equal("1", provider.GetValue(null, "Global"));
            // A missing key gives null, while the ref overload returns false for a missing section
            // and leaves the caller's value untouched.
            Assert.Null(provider.GetValue("Database", "Timeout"));
            string value = "default";
            Assert.False(provider.GetValue("Missing", "Server", ref value));
            Assert.Equal("default", value);
        }

        [Fact]
        public void CodebaseDirectoryIsALocalFolder()
        {
            // The code base is a file: URI; the locators search the folder it names.
            Assert.True(Directory.Exists(Locator.GetAssemblyCodebaseDirectory()));
        }
    }
}
