/*
 * Records the product version being upgraded from and the version being targeted, as two
 * components appended to the collection. Execute copies the single "TargetVersions" job argument
 * into a "TargetVersions" component. It then asks the dependency manager's product-info service
 * for the installed product's name and version and stores them, joined, as a "SourceVersion"
 * component. Both items use the job's name as their name and display name, are marked processed,
 * and hold their value in one attribute each.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Readers;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor
{
    [Export("JobsNameSpace", typeof(ReaderJobBase))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class SourceAndTargetVersionsReader : ReaderJobBase
    {
        public SourceAndTargetVersionsReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public SourceAndTargetVersionsReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName)
        {
        }

        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Single throws InvalidOperationException when the argument list has no
            // "TargetVersions" entry or more than one, so in that case the job fails before adding
            // anything.
            Argument argTargetVersion = Arguments.Single(p => p.Name.Equals("TargetVersions"));

            Component jobOutput = new Component()
            {
                Type = "TargetVersions"
            };

            ComponentItem componentItemTargetVersion = new ComponentItem()
            {
                Name = Name,
                DisplayName = Name,
                Processed = true,
            };
            // A null argument value would throw NullReferenceException at ToString.
            componentItemTargetVersion.Attributes.Add(new ItemAttribute() { Name = "TargetVersions", Value = argTargetVersion.Value.ToString() });

            jobOutput.ComponentItems.Add(componentItemTargetVersion);
            // The target component is added before the source version is read, so a failure in the
            // product-info lookup still leaves it in the collection.
            componentCollection.Components.Add(jobOutput);

            Component jobOutputSource = new Component()
            {
                Type = "SourceVersion"
            };

            ComponentItem componentItemSourceVersion = new ComponentItem()
            {
                Name = Name,
                DisplayName = Name,
                Processed = true,
            };

            string productIdentifierString, productName, productVersionString;
            // The dependency manager is disposed as soon as the two strings are read, and only
            // those plain strings leave the using block.
            using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                IProductInfoAccess productInfoAccess = dependencyManager.GetService<IProductInfoAccess>();
                productName = productInfoAccess.ProductName;
                productVersionString = productInfoAccess.ProductVersionString;
            }
            // Name and version are concatenated with no separator: a name "Product" and a version
            // "9.2" give "Product9.2".
            productIdentifierString = $"{productName}{productVersionString}";

            componentItemSourceVersion.Attributes.Add(new ItemAttribute() { Name = "SourceVersion", Value = productIdentifierString });
            jobOutputSource.ComponentItems.Add(componentItemSourceVersion);
            componentCollection.Components.Add(jobOutputSource);
            return ErrorResponse.Success;
        }
    }
}
