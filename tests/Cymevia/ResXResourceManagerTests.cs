/*
 * The constructor writes Strings.resx with one Greeting entry into a temporary folder. The test
 * then reads it through ResXResourceManager, expecting "N/A" for a key the file lacks, and Dispose
 * deletes the folder.
 */
using System;
using System.IO;
using System.Resources;
using ValreNex.Internationalization.ResourceManagement;
using Xunit;

namespace ConfigurationManager.Tests.Cymevia
{
    /// <summary>
    /// 002's ResXResourceManager over an external .resx file, as 003, 014 and 017 use it.
    /// </summary>
    public class CymeviaResXResourceManagerTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CymeviaResX." + Guid.NewGuid().ToString("N"));

        public CymeviaResXResourceManagerTests()
        {
            Directory.CreateDirectory(_folder);
            // The resx file is complete only once the using block disposes the writer, before any
            // test reads it.
            using (var writer = new ResXResourceWriter(Path.Combine(_folder, "Strings.resx")))
            {
                writer.AddResource("Greeting", "Hello");
            }
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ReadsTheExternalFileAndAnswersNotAvailableForAMissingKey()
        {
            // The manager is given the path without the ".resx" extension.
            var manager = new ResXResourceManager(Path.Combine(_folder, "Strings"));

            Assert.Equal("Hello", manager.GetString("Greeting"));
            Assert.Equal("N/A", manager.GetString("Farewell"));
        }
    }
}
