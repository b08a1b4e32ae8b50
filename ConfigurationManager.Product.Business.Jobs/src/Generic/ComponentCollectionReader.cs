/*
 * Loads a saved configuration back from the current archive into the component collection passed
 * as the first parameter. It extracts the files named in OutputFileName from ZipHelper's
 * ArchiveFilePath and replaces the collection's components with those deserialized from the first
 * of those files. It then gives the extraction folder to the notes, attachment and
 * upgrade-analysis loaders and records the archive's product version and service pack on
 * EnterpriseUtilities. The extraction folder is deleted only at the end, because every loader
 * before that reads from it.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Attachments;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Xml.XPath;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    class ComponentCollectionReader : GenericJobbase
    {
        public ComponentCollectionReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ComponentCollectionReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        public override void Execute(params object[] parameters)
        {
            // The as-cast gives null when parameters[0] is null or is not a
            // ComponentCollection<Component>. That case is reported as an error and then thrown as
            // ApplicationException before anything is extracted.
            var componentCollection = parameters[0] as ComponentCollection<Component>;
            if (componentCollection == null)
            {
                var exceptionMessage = "Component collection parameter to ComponentCollectionReader.Execute() is null";
                NotificationHelper.NotifyError(exceptionMessage, "Component collection reader", "Component collection parameter", string.Empty, "ComponentCollectionReader");
                throw new ApplicationException(exceptionMessage);
            }

            var currentWorkingPath = parameters[1].ToString();
            // The unboxing cast requires parameters[2] to hold a boxed
            // ConfigurationManagerOperation, and any other type throws InvalidCastException.
            var operationType = (ConfigurationManagerOperation)parameters[2];
            var cts = parameters[3];

            var archivepath = OutputFileName.Split('@');
            var archiveExtractPath = ZipHelper.Instance.ExtractFromArchive(ZipHelper.Instance.ArchiveFilePath, archivepath.ToList());

            // The JSON is read as a list of UIComponent and copied into an
            // ObservableCollection<Component>, which compiles only because UIComponent is
            // assignable to Component.
            var components = new ObservableCollection<Component>(JsonConvert.DeserializeObject<ObservableCollection<UIComponent>>(STIOHelper.ReadAllText(Path.Combine(archiveExtractPath, archivepath[0]))));

            // The replacement happens first, so the size read and the notes and attachment loaders
            // all receive the collection holding the archived components.
            componentCollection.ReplaceComponents(components);
            DiskSpaceManagementCore.Instance.ReadArchiveExtractSize(componentCollection);

            NotesHandler.LoadNotesFromArchive(archiveExtractPath, componentCollection);
            AttachmentHandler.LoadAttachmentsFromArchive(archiveExtractPath, componentCollection);
            UpgradeAdvisorHandler.LoadUpgradeAnalyzedDataFromArchive(archiveExtractPath);

            SetArchiveProductVersionInformation(componentCollection);
            new STDirectoryInfo(archiveExtractPath).Delete(true);
        }

        /// <summary>
        /// Finds the Release config item and reads only its first component item. When no Release
        /// item exists, nothing is set and no error is raised. Attribute names are matched exactly
        /// and case-sensitively. A missing item or a missing ProductVersion sends an error
        /// notification without throwing. A missing ServicePack is skipped silently, which leaves
        /// any earlier value on EnterpriseUtilities unchanged.
        /// </summary>
        void SetArchiveProductVersionInformation(ComponentCollection<Component> componentCollection)
        {
            var prodRelease = ComponentCollectionHelper.GetRequiredConfigItem(componentCollection, OperationType.Release);
            if (prodRelease != null)
            {
                var componentItem = (prodRelease.ComponentItems.FirstOrDefault());
                if (componentItem != null)
                {
                    var prodVersion = componentItem.Attributes.FirstOrDefault(p => p.Name.Equals("ProductVersion"));
                    if (prodVersion != null)
                    {
                        EnterpriseUtilities.ArchiveProductRelease = prodVersion.Value;
                    }
                    else
                    {
                        NotificationHelper.NotifyError("Product version cannot be deduced from the archive", "Component collection reader", "ProductVersion", string.Empty, "ComponentCollectionReader");
                    }
                    var prodSp = componentItem.Attributes.FirstOrDefault(p => p.Name.Equals("ServicePack"));
                    if (prodSp != null)
                    {
                        EnterpriseUtilities.ArchiveProductServicePack = prodSp.Value;
                    }
                }
                else
                {
                    NotificationHelper.NotifyError("Product version cannot be deduced from the archive", "Component collection reader", "ProductVersion", string.Empty, "ComponentCollectionReader");
                }
            }
        }
    }
}
