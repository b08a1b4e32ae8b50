/*
 * Shared base for writer jobs. It stores the job's name, namespace and argument list, and provides
 * lookups that subclasses use inside Commit. Components can be found by job name, by an explicit
 * type string, or by an operation flag on UI components, and items can be marked processed by
 * name. InstallationPath is read from the product registry and cached, while MachineName queries
 * the installer service on every read. Execute and Commit return Continue unless overridden.
 */
namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using ConfigurationManager.Business.Core;
    using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
    using ConfigurationManager.Business.Cymevia.Common.Services;
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Product.Business.Jobs.Interfaces;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
         Justification = "Reviewed.")]
    public class WriterJobBase : MarshalByRefObject, IWriterJob
    {
        /// <summary>
        /// Backing field for InstallationPath, filled on first read.
        /// </summary>
        private string _installationPath;

        public WriterJobBase(string jobNameSpace, string jobName, IList<Argument> arguments)
        {
            Name = jobName;
            Namespace = jobNameSpace;
            Arguments = arguments;
        }

        /// <summary>
        /// Gets or sets Arguments.
        /// </summary>
        public IList<Argument> Arguments { get; set; }

        /// <summary>
        /// Gets the job name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the name space.
        /// </summary>
        public string Namespace { get; private set; }

        public string OutputFileName { get; set; }

        public ConfigurationManagerUseCases Operation { get; set; }

        public string InstallationPath {
            get
          {
                // A null or blank registry value is not kept, so later reads query the registry
                // again until a non-blank Location is returned.
                if (string.IsNullOrWhiteSpace(_installationPath))
              {
                  _installationPath = EnterpriseUtilities.GetProductRegValue(string.Empty, "Location");
              }

                return _installationPath;
          }
        }

        public string MachineName
        {
            get
            {
                // A new DependencyManager is created and disposed on every read, so callers that
                // loop query the service each time.
                using (var dependencyMgr = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                {
                    var installerAccess = dependencyMgr.GetService<IInstallerAccess>();
                    return installerAccess.GetMachineName();
                }
            }
        }

        /// <summary>
        /// Sets component item as processed.
        /// </summary>
        /// <param name="component">Component object.</param>
        /// <param name="name">Name of command item.</param>
        protected virtual void SetItemProcessed(Component component, string name)
        {
            if (component != null)
            {
                // Marks only the first item with this name, processed or not, so repeated calls
                // with the same name mark the same item again.
                var componentItem = component.ComponentItems.FirstOrDefault(s => s.Name.Equals(name));
                if (componentItem != null)
                {
                    componentItem.Processed = true;
                }
            }
        }

        /// <summary>
        /// Gets the component of the specified job.
        /// </summary>
        /// <param name="componentCollection">ComponentCollection object.</param>
        /// <returns>Component of the specified job.</returns>
        protected Component GetComponent(ComponentCollection<Component> componentCollection)
        {
            // Case-sensitive match of the component Type against the job name; the first match
            // wins and null means none was found.
            var component = componentCollection.Components.FirstOrDefault<Component>(c => c.Type.Equals(Name));
            return component;
        }

        /// <summary>
        /// Gets the component of the specified operation.
        /// </summary>
        /// <param name="componentCollection">ComponentCollection object.</param>
        /// <returns>Component of the specified operation.</returns>
        protected Component GetComponent(ComponentCollection<Component> componentCollection, OperationType type)
        {
            // Matches the first UIComponent whose OperationType contains the bits of type;
            // components that are not UIComponent are skipped.
            var component = componentCollection.Components.FirstOrDefault(c => c is
                UIComponent && (c as UIComponent).OperationType.HasFlag(type));
            return component;
        }

        /// <summary>
        /// Gets the component of the specified works area.
        /// </summary>
        /// <param name="componentCollection">ComponentCollection object.</param>
        /// <returns>Component of the specified works area.</returns>
        protected Component GetComponent(ComponentCollection<Component> componentCollection, string name)
        {
            // String == compares by value and accepts a null Type, unlike the job-name overload,
            // which calls Equals on Type.
            var component = componentCollection.Components.FirstOrDefault(c => c.Type == name);
            return component;
        }

        /// <summary>
        /// Sets component items as processed.
        /// </summary>
        /// <param name="component">Component object.</param>
        /// <param name="names">Name of command item.</param>
        protected void SetItemProcessed(Component component, List<string> names)
        {
            // Each name goes through the virtual single-name overload, so a subclass override such
            // as SubscriptionWriter's applies to every name in the list.
            foreach (string s in names)
            {
                this.SetItemProcessed(component, s);
            }
        }

        /// <summary>
        /// Gets script location from job argument.
        /// </summary>
        /// <param name="scriptsLocation">Job argument containing script containing location including tokens.</param>
        /// <returns>Location of the script file.</returns>
        protected string GetScriptLocation(string scriptsLocation)
        {
            string scriptLocation;
            // [SYSTEMSCRIPTS] is checked first, so if both tokens appear only it is replaced.
            // Example: "[TOOLSCRIPTS]\setup.sql" becomes the executing assembly's folder followed
            // by \setup.sql.
            if (scriptsLocation.Contains("[SYSTEMSCRIPTS]"))
            {
                using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                {
                    var productInfo = dependencyManager.GetService<IProductInfoAccess>();
                    scriptLocation = scriptsLocation.Replace("[SYSTEMSCRIPTS]", productInfo.SystemDirectoryLocation);
                }
            }
            else if (scriptsLocation.Contains("[TOOLSCRIPTS]"))
            {
                scriptLocation = scriptsLocation.Replace("[TOOLSCRIPTS]", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            }
            else
            {
                // A value with neither token is rejected, even a plain absolute path.
                throw new Exception("Unknown script file location provided in job argument");
            }

            return scriptLocation;
        }

        public bool IsUpdatable { get; set; }

        public JobDiskSpaceInfo GetDiskSpaceConsumption(ComponentCollection<Component> rootElement)
        {
            // Always reports NotApplicable, and the method is not virtual, so subclasses cannot
            // change it by overriding.
            return new JobDiskSpaceInfo() { CalculationStatus = DiskSpaceCalculationStatus.NotApplicable };
        }

        /// <summary>
        /// Default does nothing and lets the run continue; Commit below behaves the same until a
        /// subclass overrides it.
        /// </summary>
        public virtual ErrorResponse Execute(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            return ErrorResponse.Continue;
        }

        public virtual ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> component, CancellationTokenSource cts)
        {
            return ErrorResponse.Continue;
        }
    }
}
