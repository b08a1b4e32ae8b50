using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using Ionic.Zip;
using Xunit;
using BusinessCoreManager = ConfigurationManager.Business.Core.ConfigurationManager;

namespace ConfigurationManager.Tests.Core
{
    /// <summary>
    /// The archive's ComponentCollection.json: written with GetJSON (Newtonsoft), zipped by
    /// ZipHelper and read back with DataContractJsonSerializer by ZipHelper and 013's
    /// ValidateArchive.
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
                zip.Save(path);
            }
            return path;
        }

        [Fact]
        public void CollectionSavedByZipHelperReadsBackItsAttribute()
        {
            string staging = Path.Combine(_folder, "Staging");
            Directory.CreateDirectory(staging);
            var collection = ProductInformation(new ItemAttribute { Name = "ToolVersion", Value = "9.0.1" }, new ItemAttribute { Name = "ProductVersion", Value = "8.2" });
            File.WriteAllText(Path.Combine(staging, "ComponentCollection.json"), collection.GetJSON());

            Func<object, object> noPassword = _ => new PasswordResponse { SkipPasswordProtection = true };
            Messenger.Default.Register(SharedMessageTypes.CompressionPassword, noPassword);
            try
            {
                Assert.True(ZipHelper.Instance.CreateArchive(staging, "Saved.zip", new CancellationTokenSource()));
            }
            finally
            {
                Messenger.Default.UnRegister(SharedMessageTypes.CompressionPassword);
            }

            string archive = Path.Combine(_folder, "Saved.zip");
            Assert.Equal("9.0.1", ZipHelper.Instance.GetArchiveComponentAttribute(archive, "ComponentCollection.json", "product information", "toolversion"));
            Assert.Null(ZipHelper.Instance.GetArchiveComponentAttribute(archive, "ComponentCollection.json", "Product Information", "Build"));
        }

        [Fact]
        public void ValidateArchiveChecksCollectionAndToolVersion()
        {
            var programVersion = new Version(FileVersionInfo.GetVersionInfo(typeof(BusinessCoreManager).Assembly.Location).ProductVersion);
            string sameMajorMinor = string.Format("{0}.{1}.77", programVersion.Major, programVersion.Minor);
            var manager = new BusinessCoreManager();
            string toolVersion;

            string noCollection = WriteArchive("NoCollection.zip", "Notes/ArchiveNotes.json", "{}");
            Assert.Equal(ArchiveValidity.MissingComponentCollection, manager.ValidateArchive(noCollection, out toolVersion));
            Assert.Null(toolVersion);

            string noToolVersion = WriteArchive("NoToolVersion.zip", "ComponentCollection.json",
                ProductInformation(new ItemAttribute { Name = "ProductVersion", Value = "8.2" }).GetJSON());
            Assert.Equal(ArchiveValidity.MissingToolVersion, manager.ValidateArchive(noToolVersion, out toolVersion));

            string otherVersion = WriteArchive("OtherVersion.zip", "ComponentCollection.json",
                ProductInformation(new ItemAttribute { Name = "ToolVersion", Value = (programVersion.Major + 1) + ".0.0" }).GetJSON());
            Assert.Equal(ArchiveValidity.ToolVersionNotSupported, manager.ValidateArchive(otherVersion, out toolVersion));
            Assert.Equal((programVersion.Major + 1) + ".0.0", toolVersion);

            string valid = WriteArchive("Valid.zip", "ComponentCollection.json",
                ProductInformation(new ItemAttribute { Name = "ToolVersion", Value = sameMajorMinor }).GetJSON());
            Assert.Equal(ArchiveValidity.Valid, manager.ValidateArchive(valid, out toolVersion));
            Assert.Equal(sameMajorMinor, toolVersion);
        }
    }
}
