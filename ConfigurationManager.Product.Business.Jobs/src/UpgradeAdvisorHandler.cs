/*
 * Loads upgrade advisor results saved in an extracted archive and hands them to listeners through
 * the shared messenger. It reads the JSON file that UpgradeDetailsExportReader writes, rebuilds
 * the component collection, and sends a GetAnalyzedUpgradeData notification carrying it.
 */
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Localization;
using Newtonsoft.Json;
using System.ComponentModel.Composition;
using System.IO;

namespace ConfigurationManager.Product.Business.Jobs
{
    public class UpgradeAdvisorHandler
    {
        public static void LoadUpgradeAnalyzedDataFromArchive(string ExtractionPath)
        {
            // Builds the same UpgradeAdvisor\UpgradeAdvisorDetails.json location the export job
            // writes, joining the extraction path and the folder with a backslash.
            string filepath = Path.Combine(string.Format("{0}\\{1}", ExtractionPath, "UpgradeAdvisor"), "UpgradeAdvisorDetails.json");
            // A missing file is not an error: the method returns without notifying anyone.
            if (STIOHelper.FileExists(filepath))
            {
                using (StreamReader r = STIOHelper.GetStreamReader(filepath))
                {
                    ComponentCollection<Component> upgradeAdvisorData = JsonConvert.DeserializeObject<ComponentCollection<Component>>(r.ReadToEnd());
                    // Null or empty data sends no message, so listeners only receive collections
                    // with at least one component.
                    if (upgradeAdvisorData != null && upgradeAdvisorData.Components.Count > 0)
                    {
                        Messenger.Default.Notify(SharedMessageTypes.GetAnalyzedUpgradeData, upgradeAdvisorData);
                    }
                }
            }
        }
    }
}
