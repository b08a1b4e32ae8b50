/*
 * Copies registry settings from an archive's Registry.xml into the local Windows registry. Commit
 * finds this job's component in the archive's component collection and locates the item whose name
 * contains Registry.xml. It loads that file as XML and then runs two writers in order. The first
 * copies the NetworkDiagram value into a fixed string entry. The second recreates each DeviceInfo
 * key under the key from RegistryHelper.GetIonRegKeyForLocalMachine and adds only values that are
 * not already present.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    // ReSharper disable once InconsistentNaming
    public class RegistryWriter : WriterJobBase
    {
        public RegistryWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null) { }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            const string registryFileName = "Registry.xml";

            var component = GetComponent(ComponentCollectionHelper.GetComponentCollectionFromFile(archiveFilePath, ComponentCollectionHelper.ComponentCollectionJsonFileName));
            if (component == null)
            {
                NotificationHelper.NotifyError(string.Format("{0} job cannot be found in the component collection", Name), Name, "", "", GetType().ToString());
                // A missing component or a missing Registry.xml item is reported but still returns
                // None. Only a listed file that is absent on disk yields Failure below.
                return ErrorResponse.None;
            }

            // Matching is by substring, so the first item whose name merely contains Registry.xml
            // is used. A null ComponentItems list gives null and takes the error branch.
            var item = component.ComponentItems?.FirstOrDefault(ci => ci.Name.Contains(registryFileName));

            if (item == null)
            {
                NotificationHelper.NotifyError(string.Format("{0} file cannot be found in the archive", registryFileName), Name, "", "", GetType().ToString());
                return ErrorResponse.None;
            }

            var pathOfRegistryFile = Path.Combine(archiveFilePath, item.Name);

            if (!File.Exists(pathOfRegistryFile))
            {
                NotificationHelper.NotifyError(string.Format("{0} file cannot be found in the archive", registryFileName), Name, "", "", GetType().ToString());
                return ErrorResponse.Failure;
            }

            var xmlDocument = new XmlDocument();
            xmlDocument.Load(pathOfRegistryFile);

            WriteNetworkDiagramKey(xmlDocument);
            WriteDeviceInfoKeys(xmlDocument);

            return ErrorResponse.None;
        }

        private void WriteNetworkDiagramKey(XmlDocument xmlDoc)
        {
            // Only the first Value element named NetworkDiagram anywhere in the document is read.
            // If there is none, nothing is written.
            var nodes = xmlDoc.SelectSingleNode("//Value[@name='NetworkDiagram']");
            if (nodes == null)
            {
                return;
            }
            var value = nodes.Attributes["value"].Value;

            // An empty value is skipped, so this method never writes an empty string to the entry.
            if (!string.IsNullOrEmpty(value))
            {
                var registryInfo = new RegistryInfo()
                {
                    EntryName = "HKLM_ROOT_DIR\\Dorrolia\\NetworkDiagram",
                    Value = value,
                    ValueKind = Microsoft.Win32.RegistryValueKind.String
                };
                RegistryHelper.WriteRegistryInfo(registryInfo);
                NotificationHelper.WriteToLog(string.Format("{0} job has written {1} to the Windows registry", Name, registryInfo.EntryName), Name, "", "", GetType().ToString(),
                    LogType.Information);
            }
        }

        private void WriteDeviceInfoKeys(XmlDocument xmlDoc)
        {
            // Selects every Key element whose name attribute contains DeviceInfo; the first of
            // them fixes the prefix that is stripped from all of them.
            var nodes = xmlDoc.SelectNodes("//Key[contains(@name,'DeviceInfo')]");
            var nd = nodes.Item(0);

            if (nd == null)
                return;

            var firstNodeAttribute = nd.Attributes["name"]?.Value;

            if (string.IsNullOrEmpty(firstNodeAttribute))
                return;

            // The offset is computed once from the first key and reused for every key, so all
            // selected keys must share the same prefix length before DeviceInfo. Example: for
            // A\DeviceInfo\Meter1 the offset is 2, and Remove(0, 2) gives DeviceInfo\Meter1.
            var indexOfDevInfoSubstring = firstNodeAttribute.IndexOf("DeviceInfo");

            using (var ionRegKey = RegistryHelper.GetIonRegKeyForLocalMachine())
            {
                foreach (XmlNode node in nodes)
                {
                    if (node.Name.Equals("Key"))
                    {
                        firstNodeAttribute = node.Attributes["name"].Value;
                        var deviceInfoSubTree = firstNodeAttribute.Remove(0, indexOfDevInfoSubstring);

                        // CreateSubKey opens the subkey if it exists or creates it under the
                        // parent key; both keys are disposed by their using blocks.
                        using (var deviceInfoRegKey = ionRegKey.CreateSubKey(deviceInfoSubTree))
                        {
                            // Value names are read once before writing, so only values missing
                            // from the key at that moment are added and existing values are left
                            // untouched. Each added value is stored as a string.
                            var valueNames = deviceInfoRegKey.GetValueNames();

                            foreach (XmlNode valueNode in node.ChildNodes)
                            {
                                if (valueNode.Name.Equals("Value"))
                                {
                                    var nameAttribute = valueNode.Attributes["name"]?.Value;
                                    var valueAttribute = valueNode.Attributes["value"]?.Value;

                                    if (!valueNames.Contains(nameAttribute))
                                    {
                                        deviceInfoRegKey.SetValue(nameAttribute, valueAttribute, Microsoft.Win32.RegistryValueKind.String);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
