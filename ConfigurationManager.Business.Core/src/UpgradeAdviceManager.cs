/*
 * Runs upgrade analysis with products from the UpgradeAnalysis jobs file, taking its first product
 * entry in every method. Analyze executes the "Migration" jobs to fill the component collection,
 * and GetSourceAndTargetVersions executes the "TargetVersions" jobs instead. Save and
 * AddAnalyzedDetailsToArchive commit the "Migration" jobs to a given path. A new product is built
 * for every call, so results travel between calls only inside the component collection.
 */
using System;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;
using System.Threading;

namespace ConfigurationManager.Business.Core
{
    class UpgradeAdviceManager : IUpgradeAdvisor
    {

        public void Analyze(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            // Reading and writing share the "Migration" group, so the same job classes that
            // analyze the collection also commit it.
            IProductReader upgradeProduct = (IProductReader)manager.GetProduct("Migration", JobFileType.UpgradeAnalysis);
            if (upgradeProduct != null)
            {
                upgradeProduct.Execute(componentCollection, cts);
            }
            else
            {
                throw new NullReferenceException(this.GetType().Name);
            }
        }

        public void Save(string exportPath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            IProductReader upgradeProduct = (IProductReader)manager.GetProduct("Migration", JobFileType.UpgradeAnalysis);
            if (upgradeProduct != null)
            {
                upgradeProduct.Commit(exportPath, componentCollection, cts);
            }
            else
            {
                throw new NullReferenceException(this.GetType().Name);
            }
            
        }

        public void GetSourceAndTargetVersions(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            // Uses the "TargetVersions" group of the same product, a job list separate from the
            // analysis jobs.
            IProductReader targetVersionsProduct = (IProductReader)manager.GetProduct("TargetVersions", JobFileType.UpgradeAnalysis);
            if (targetVersionsProduct != null)
            {
                targetVersionsProduct.Execute(componentCollection, cts);
            }
            else
            {
                throw new NullReferenceException(this.GetType().Name);
            }
        }
        /// <summary>
        /// Performs the same lookup and Commit as Save; the two differ only in the path the caller
        /// supplies.
        /// </summary>
        public void AddAnalyzedDetailsToArchive(string ArchiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            IProductReader upgradeProduct = (IProductReader)manager.GetProduct("Migration", JobFileType.UpgradeAnalysis);
            if (upgradeProduct != null)
            {
                upgradeProduct.Commit(ArchiveFilePath, componentCollection, cts);
            }
            else
            {
                throw new NullReferenceException(this.GetType().Name);
            }
        }
    }
}
