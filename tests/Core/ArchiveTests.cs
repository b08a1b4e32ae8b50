/*
 * Checks ValidateArchive on zip archives built in a temporary folder, each one lacking something a
 * valid archive has. ProductInformation builds a collection with one component whose single item
 * carries the given attributes. WriteArchive saves one named entry into a new zip file. The test
 * walks three failing cases in turn: no ComponentCollection.json entry, a collection without a
 * ToolVersion attribute, and a ToolVersion one major version above the program's.
 */
using System;
using System.Diagnostics;
using System.IO;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using Ionic.Zip;
using Xunit;
using BusinessCoreManager = ConfigurationManager.Business.Core.ConfigurationManager;

namespace ConfigurationManager.Tests.Core
{
    /// <summary>
    /// 013's ValidateArchive on archives whose ComponentCollection.json (written with GetJSON)
    /// lacks what a valid archive has.
    /// </summary>
    public class CoreArchiveTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CoreArchiveTests." + Guid.NewGuid().ToString("N"));

        public CoreArchiveTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static ComponentCollection<Component> ProductInformation(params ItemAttribute[] attributes)
        {
            // The item is named and typed "Product Information" and marked processed, and only the
            // attributes passed in differ between cases.
            var item = new ComponentItem { Name = "Product Information", Processed = true };
            foreach (var attribute in attributes)
            {
                item.Attributes.Add(attribute);
            }
            var component = new UIComponent { Type = "Product Information", OperationType = OperationType.CreateArchive };
            component.ComponentItems.Add(item);
            var collection = new ComponentCollection<Component>();
            collection.Components.Add(component);
            return collection;
        }

        private string WriteArchive(string name, string entryName, string content)
        {
            string path = Path.Combine(_folder, name);
            using (var zip = new ZipFile())
            {
                zip.AddEntry(entryName, content);
                // Save writes the zip to disk, and the using block then disposes the ZipFile.
                zip.Save(path);
            }
            return path;
        }

        [Fact]
        public void ValidateArchiveChecksCollectionAndToolVersion()
        {
            // The program version comes from the ProductVersion of the file holding the manager,
            // so the unsupported version is derived from it: for 8.2.0 the archive gets "9.0.0".
            var programVersion = new Version(FileVersionInfo.GetVersionInfo(typeof(BusinessCoreManager).Assembly.Location).ProductVersion);
            var manager = new BusinessCoreManager();
            string toolVersion;

            string noCollection = WriteArchive("NoCollection.zip", "Notes/ArchiveNotes.json", "{}");
            Assert.Equal(ArchiveValidity.MissingComponentCollection, manager.ValidateArchive(noCollection, out toolVersion));
            // With no collection entry, no tool version is read, so the out value is null.
            Assert.Null(toolVersion);

            string noToolVersion = WriteArchive("NoToolVersion.zip", "ComponentCollection.json",
                ProductInformation(new ItemAttribute { Name = "ProductVersion", Value = "8.2" }).GetJSON());
            // The item carries ProductVersion but not ToolVersion.
            Assert.Equal(ArchiveValidity.MissingToolVersion, manager.ValidateArchive(noToolVersion, out toolVersion));

            string otherVersion = WriteArchive("OtherVersion.zip", "ComponentCollection.json",
                ProductInformation(new ItemAttribute { Name = "ToolVersion", Value = (programVersion.Major + 1) + ".0.0" }).GetJSON());
            Assert.Equal(ArchiveValidity.ToolVersionNotSupported, manager.ValidateArchive(otherVersion, out toolVersion));
            // The tool version read from the archive is returned even when it is rejected.
            Assert.Equal((programVersion.Major + 1) + ".0.0", toolVersion);
        }
    }
}
