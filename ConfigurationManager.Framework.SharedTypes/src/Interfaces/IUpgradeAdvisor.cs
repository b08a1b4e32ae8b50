/*
 * Declares an upgrade analysis over a component collection: finding source and target versions,
 * analyzing, exporting the result to a path and adding the analyzed details to an archive file.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Framework.SharedTypes.Interfaces
{
    public interface IUpgradeAdvisor
    {
        void Analyze(ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
        void Save(string exportPath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
        void GetSourceAndTargetVersions(ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
        void AddAnalyzedDetailsToArchive(string ArchiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts);
    }
}
