/*
 * Supplies the upgrade-advisor step that SaveToArchiveController calls while building an archive.
 * AddAnalyzedDetailsToArchive forwards to the upgrade advisor returned by ProductActivator for the
 * SaveToArchive use case. It does so only when its component collection is non-null and holds at
 * least one component, passing a new CancellationTokenSource.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.ProductActivator;

namespace ConfigurationManager.Controller
{
    public class UpgradeAdvisorController : ControllerBase, IUpgradeAdvisorController
    {
        public void AddAnalyzedDetailsToArchive(string archiveDirectory)
        {
            ComponentCollection<Component> collection = null;
            if (collection != null && collection.Components.Count > 0)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                ProductActivator.ProductActivator.GetUpgradeAdisor(ConfigurationManagerUseCases.SaveToArchive).AddAnalyzedDetailsToArchive(archiveDirectory, collection, cts);
            }
        }
    }
}
