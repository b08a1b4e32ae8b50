using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using Xunit;

namespace ConfigurationManager.Tests.Core
{
    /// <summary>
    /// 013's EntityJobManager over a small job file written beside the 013 assembly (the
    /// SystemStatus file, which 013 reads as JobFileType.NonProd); a file found there is restored.
    /// </summary>
    public class CoreEntityJobManagerTests : IDisposable
    {
        private readonly string _jobFile = Path.Combine(Path.GetDirectoryName(typeof(EntityJobManager).Assembly.Location), FilePathResolver.GetFileName(JobFileType.NonProd));
        private readonly string _savedJobFile;

        public CoreEntityJobManagerTests()
        {
            if (File.Exists(_jobFile))
            {
                _savedJobFile = File.ReadAllText(_jobFile);
            }

            string product = typeof(CoreTestProduct).AssemblyQualifiedName;
            string job = typeof(CoreTestJob).AssemblyQualifiedName;
            File.WriteAllText(_jobFile,
                "<products>" +
                "<product name=\"8.1\" namespace=\"" + product + "\" sourceversion=\"8.1\" targetversion=\"8.2\">" +
                "<jobs type=\"Offsite\"><job name=\"Product Information\" namespace=\"" + job + "\" outputfilename=\"Info.json\"><arg name=\"Location\" value=\"Registry.xml\"/></job></jobs>" +
                "</product>" +
                "<product name=\"8.2\" namespace=\"" + product + "\" sourceversion=\"8.2\" targetversion=\"8.2\">" +
                "<jobs type=\"Migration\"><job name=\"Registry\" namespace=\"" + job + "\"/><job name=\"Files\" namespace=\"" + job + "\"/></jobs>" +
                "<jobs type=\"Finalize\"><job name=\"Missing\" namespace=\"No.Such.Job, No.Such.Assembly\"/></jobs>" +
                "</product>" +
                "</products>");
        }

        public void Dispose()
        {
            if (_savedJobFile != null)
            {
                File.WriteAllText(_jobFile, _savedJobFile);
            }
            else
            {
                File.Delete(_jobFile);
            }
        }

        [Fact]
        public void FirstProductOfTheFileServesAGroupLookup()
        {
            var product = (CoreTestProduct)new EntityJobManager().GetProduct("Offsite", JobFileType.NonProd);

            Assert.Equal("8.1", product.Name);
            var job = (CoreTestJob)product.JobList.Single();
            Assert.Equal("Product Information", job.Name);
            Assert.Equal("Info.json", job.OutputFileName);
            Assert.Equal("Registry.xml", job.Arguments.Single(a => a.Name == "Location").Value);
        }

        [Fact]
        public void ProductIsPickedByNameAndByVersionPair()
        {
            var manager = new EntityJobManager();

            IProduct named = manager.GetProduct("Migration", JobFileType.NonProd, "8.2");
            Assert.Equal(new[] { "Registry", "Files" }, named.JobList.Select(j => j.Name));

            Assert.Equal("8.2", manager.GetProduct<IProduct>(JobFileType.NonProd, "8.2").Name);
            Assert.Null(manager.GetProduct<IProduct>(JobFileType.NonProd, "8.2").JobList);

            IProduct upgrade = manager.GetProduct("Offsite", JobFileType.NonProd, "8.1", "8.2");
            Assert.Equal("8.1", upgrade.Name);
        }

        [Fact]
        public void MissingProductsAndJobsFail()
        {
            var manager = new EntityJobManager();

            Assert.Throws<ProductNotFoundException>(() => manager.GetProduct<IProduct>(JobFileType.NonProd, "7.2.2"));
            Assert.Throws<ProductNotFoundException>(() => manager.GetProduct("Migration", JobFileType.NonProd, "7.2.2", "8.2"));
            Assert.Throws<JobsNotFoundException>(() => manager.GetProduct("Upgrade", JobFileType.NonProd, "8.2", "8.2"));
            Assert.Throws<JobsNotFoundException>(() => manager.GetProduct("Finalize", JobFileType.NonProd, "8.2", "8.2"));
        }
    }

    public class CoreTestProduct : IProduct
    {
        public CoreTestProduct(string nameSpace, string name)
        {
            Namespace = nameSpace;
            Name = name;
        }

        public CoreTestProduct(string nameSpace, string name, IList<IJob> jobs, string sourceVersion, string targetVersion)
            : this(nameSpace, name)
        {
            JobList = jobs;
            SourceVersion = sourceVersion;
            TargetVersion = targetVersion;
        }

        public string Namespace { get; }
        public string Name { get; }
        public string SourceVersion { get; }
        public string TargetVersion { get; }
        public IList<IJob> JobList { get; }
        public void Execute(params object[] paramenters) { }
        public bool IsAthenticationRequired() { return false; }
        public LoginValidation ValidateCredentials(string username, string password) { return LoginValidation.Valid; }
        public void ValidateSystem() { }
        public bool IsArchiveLoaded() { return false; }
        public ProductVersionInfo GetVersionInfo() { return new ProductVersionInfo { SourceVersion = SourceVersion, TargetVersion = TargetVersion }; }
        public ComponentCollection<Component> GetComponentCollection(ConfigurationManagerOperation operation, string installedCYMEVIAVersion) { return new ComponentCollection<Component>(); }
    }

    public class CoreTestJob : IJob
    {
        public CoreTestJob(string nameSpace, string name)
        {
            Namespace = nameSpace;
            Name = name;
        }

        public string Namespace { get; }
        public string Name { get; }
        public IList<Argument> Arguments { get; set; }
        public string OutputFileName { get; set; }
        public JobDiskSpaceInfo GetDiskSpaceConsumption(ComponentCollection<Component> rootElement) { return new JobDiskSpaceInfo(); }
    }
}
