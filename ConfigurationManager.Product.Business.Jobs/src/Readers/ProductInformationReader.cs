/*
 * Writes installed-product and tool details as attributes on an item named after the job in its
 * required component. Execute and Commit both call FillComponentCollection, so the same values are
 * gathered at read time and at commit time. Product values come from EnterpriseUtilities registry
 * lookups, the tool versions come from the executing assembly's file version info, and the
 * distribution flag comes from ProductIdentifier. No files are written.
 */
namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    using ConfigurationManager.Business.Utilities;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using System.Threading;
    using System;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// Job type ProductInformationReader
    /// </summary>
    public class ProductInformationReader : ReaderJobBase
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductInformationReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        /// <param name="arguments">The arguments.</param>
        public ProductInformationReader(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductInformationReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        public ProductInformationReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Commits the specified component collection.
        /// </summary>
        /// <param name="componentCollection">Collection of component.</param>
        /// <param name="archivePath">Archive path</param>
        /// <param name="cts">The context token.</param>
        /// <returns>Error response.</returns>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archivePath, CancellationTokenSource cts)
        {
            // Commit ignores archivePath and cts and rebuilds the attributes from the live
            // installation rather than copying anything into the archive.
            this.FillComponentCollection(componentCollection);

            return ErrorResponse.RETURN_NORMAL;
        }

        /// <summary>
        /// Reads the specified component collection.
        /// </summary>
        /// <param name="rootElement">Root element.</param>
        /// <param name="cts">The context token.</param>
        /// <returns>Error response.</returns>
        public override ErrorResponse Execute(ComponentCollection<Component> rootElement, CancellationTokenSource cts)
        {
            // Execute reads straight from the current installation; the cancellation token is not
            // consulted.
            this.FillComponentCollection(rootElement);

            return ErrorResponse.RETURN_NORMAL;
        }

        /// <summary>
        /// Fills the component collection.
        /// </summary>
        /// <param name="componentCollection">The component collection.</param>
        private void FillComponentCollection(ComponentCollection<Component> componentCollection)
        {
            // The item is looked up by job name without regard to case, so an existing item is
            // reused instead of duplicated.
            Component component = this.GetRequiredComponent(componentCollection);
            ComponentItem itemSource = component.ComponentItems.FirstOrDefault(i => i.Name.Equals(this.Name, StringComparison.OrdinalIgnoreCase));

            // A new item is created and marked Processed only when no matching item exists; a
            // reused item keeps its existing Processed value.
            if (itemSource == null)
            {
                itemSource = new ComponentItem();
                itemSource.Name = this.Name;
                itemSource.Processed = true;

                component.ComponentItems.Add(itemSource);
            }

            // Attributes are appended, never replaced, so each call adds another full set of
            // attributes to a reused item.
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeProdVersion, Value = EnterpriseUtilities.GetInstalledCymeviaVersionString() });
            // An empty subkey reads the value from the product's main registry location; the
            // LangPack subkey is used for the language values further down.
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeBuild, Value = EnterpriseUtilities.GetProductRegValue(string.Empty, "Build") });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeProductName, Value = EnterpriseUtilities.GetProductName() });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeFormalProductName, Value = EnterpriseUtilities.GetFormalProductName() });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeSetupType, Value = EnterpriseUtilities.GetProductRegValue(string.Empty, "SetupType") });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeSp, Value = EnterpriseUtilities.GetProductRegValue(string.Empty, "ServicePack") });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeSpBuild, Value = EnterpriseUtilities.GetProductRegValue(string.Empty, "SPBuild") });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeSolutionBuild, Value = EnterpriseUtilities.GetProductRegValue(string.Empty, "SolutionBuild") });
            // An empty or missing culture name falls back to "en". The registry value is read
            // twice, once for the test and once for the value.
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeCultureInfoName, Value = string.IsNullOrEmpty(EnterpriseUtilities.GetProductRegValue("LangPack", "CultureInfoName")) ? "en" : EnterpriseUtilities.GetProductRegValue("LangPack", "CultureInfoName") });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeLangPackVersion, Value = EnterpriseUtilities.GetProductRegValue("LangPack", "LangPackVersion") });

            // Tool versions come from the file of the currently executing assembly, so they
            // describe this tool and not the installed product.
            FileVersionInfo assemblyInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeToolVersion, Value = assemblyInfo.ProductVersion });
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeToolFileVersion, Value = assemblyInfo.FileVersion });
            // The distributed-system flag is stored as "True" or "False" using the invariant
            // culture.
            itemSource.Attributes.Add(new ItemAttribute { Name = ConfigurationManager.Framework.SharedTypes.Constants.Constants.ProductInfoAttributeIsDistributed, Value = ProductIdentifier.IsDistributedSystem().ToString(CultureInfo.InvariantCulture) });
        }

        #endregion
    }
}
