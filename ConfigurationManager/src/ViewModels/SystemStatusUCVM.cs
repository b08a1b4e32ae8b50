using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using ConfigurationManager.Controller;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Model;
using ConfigurationManager.ProductActivator;
using ConfigurationManager.UIBase;
using Microsoft.Win32;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    ///     Backing up class for the sytem status interface
    ///     Responsible in triggering the gathering of system information
    ///     Attach file for analyzing.
    /// </summary>
    public class SystemStatusUCVM : DiskSpaceCheckViewModelBase
    {
        #region Data_Members

        private ISystemStatusController _controller;

        private ICommand _attachCommand;

        private ICommand _systemStatusCommand;

        private string currentDateAndTime;

        private string _currentCYMEVIAVersion;

        private ComponentCollection<Component> _invariantComponents;

        private ICollectionView _systemStatusView;

        #endregion Data_Members

        #region Constructor_Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemStatusUCVM"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public SystemStatusUCVM(ISystemStatusController controller)
        {
            // Only AttachCommand is created here; the main window's view model sets UpdateCommand.
            _controller = controller;
            // Starts empty rather than null so the bound text is blank before the first gather.
            currentDateAndTime = string.Empty;
            _attachCommand = new RelayCommand(Attach);
        }

        #endregion Constructor_Destructor

        #region Properties

        /// <summary>
        ///     Gets or sets version of the application installed
        /// </summary>
        public string CurrentCYMEVIAVersion
        {
            get
            {
                return _currentCYMEVIAVersion;
            }

            set
            {
                _currentCYMEVIAVersion = value;
                NotifyPropertyChanged(() => CurrentCYMEVIAVersion);
            }
        }

        /// <summary>
        /// Gets or sets the command for evaluating system updates.
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                return _systemStatusCommand;
            }

            set
            {
                _systemStatusCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the date and time the data was gathered .
        /// </summary>
        public string CurrentDateAndTime
        {
            get { return currentDateAndTime; }
            set { currentDateAndTime = value; NotifyPropertyChanged(() => CurrentDateAndTime); }
        }

        /// <summary>
        /// Gets or sets the attach command.
        /// </summary>
        public ICommand AttachCommand
        {
            get
            {
                return _attachCommand;
            }

            set
            {
                _attachCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the invariant components.
        /// </summary>
        public ComponentCollection<Component> InvariantComponents
        {
            get
            {
                return _invariantComponents;
            }

            set
            {
                _invariantComponents = value;
            }
        }

        /// <summary>
        /// Gets or sets the data grid collection.
        /// </summary>
        /// <value>
        /// The data grid collection.
        /// </value>
        public ICollectionView DataGridCollection
        {
            get
            {
                return _systemStatusView;
            }

            set
            {
                _systemStatusView = value;
                NotifyPropertyChanged(() => DataGridCollection);
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        ///     Gets the source version of the application installed and populates
        ///     the current version of application installed .
        /// </summary>
        public void GetProductSystemInformation()
        {
            // Instantiate the UpdateCollection
            InvariantComponents = new ComponentCollection<Component>();

            CancellationTokenSource cts = new CancellationTokenSource();

            IProductSystemStatus systemStatus = ProductActivator.ProductActivator.GetSystemStatus(ConfigurationManagerUseCases.CM1);
            // The version component goes in before the status provider fills the collection.
            // FormatComponentCollection skips it by its Type, so it travels with the data but
            // never becomes a grid row.
            InvariantComponents.Components.Add(GetSourceAndTargetVersion());
            systemStatus.GetProductSystemInformation(InvariantComponents, cts);
            ObservableCollection<SystemStatusModel> systemStatusmodelCollection = FormatComponentCollection(InvariantComponents);
            // Each call builds a new collection, so GetDefaultView returns a new view and the
            // grouping added below does not pile up across calls.
            DataGridCollection = CollectionViewSource.GetDefaultView(systemStatusmodelCollection);
            // "Type" names the SystemStatusModel property the grid groups by; renaming that
            // property breaks the grouping.
            DataGridCollection.GroupDescriptions.Add(new PropertyGroupDescription("Type"));
            DataGridCollection.Refresh();

            // Local time in the current culture's format, since this is display text only.
            CurrentDateAndTime = DateTime.Now.ToString();
            // The Archives folder is resolved beside the executing assembly, not the working
            // directory, and is created if it is absent.
            DirectoryInfo directory = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StaticMessageTypes.Archives));

            if (!directory.Exists)
            {
                directory.Create();
            }

            string fileName = Path.Combine(directory.FullName, GetSystemStatusFileName().ToString());
            ExportReport(() => systemStatus.Save(fileName, InvariantComponents, cts));
        }

        /// <summary>
        /// Selects the target versions of the application installed
        /// </summary>
        public void SelectTargetversions()
        {
            // Instantiate the UpdateCollection
            InvariantComponents = new ComponentCollection<Component>();

            CancellationTokenSource cts = new CancellationTokenSource();
            IUpgradeAdvisor advisor = ProductActivator.ProductActivator.GetUpgradeAdisor(ConfigurationManagerUseCases.CM1);
            advisor.GetSourceAndTargetVersions(InvariantComponents, cts);
            // Takes the first attribute of the last item in the "SourceVersion" component, or the
            // empty string if there is none.
            CurrentCYMEVIAVersion = GetVersionsinfo(InvariantComponents, "SourceVersion");
        }

        /// <summary>
        /// Gets the versions.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="typeValue">ComponentType of Source Versions.</param>
        /// <returns> Source version</returns>
        public string GetVersionsinfo(ComponentCollection<Component> collection, string typeValue)
        {
            string version = string.Empty;
            // SingleOrDefault throws InvalidOperationException when two components share the type;
            // when none matches, the empty string is returned.
            var soureTarget = collection.Components.Where(type => type.Type == typeValue).SingleOrDefault();
            if (soureTarget != null)
            {
                // Each item overwrites the result, so the last item's first attribute wins: items
                // holding "A" then "B" give "B". A component with no items gives the empty string.
                foreach (ComponentItem item in soureTarget.ComponentItems)
                {
                    version = item.Attributes[0].Value.ToString();
                }
            }

            return version;
        }

        /// <summary>
        /// Gets the source and target version.
        /// </summary>
        /// <returns>Component for source and target version</returns>
        public Component GetSourceAndTargetVersion()
        {
            Component targetVersions = new Component { Type = "SourceAndTargetVersion" };

            ComponentItem sourceTargetitem = new ComponentItem();
            sourceTargetitem.Name = "SourceVersion";
            // DisplayName is CurrentCYMEVIAVersion as it stands now, which is null until
            // SelectTargetversions or the setter assigns it.
            sourceTargetitem.DisplayName = CurrentCYMEVIAVersion;
            sourceTargetitem.Processed = true;
            targetVersions.ComponentItems.Add(sourceTargetitem);

            return targetVersions;
        }

        /// <summary>
        ///     Returns a default file name for this output.
        ///     Will include the computer name, so that it can be unique
        /// </summary>
        /// <returns>Automatically formatted string</returns>
        private StringBuilder GetSystemStatusFileName()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("SystemStatusInformation");
            builder.Append("-");
            builder.Append(Environment.MachineName);
            builder.Append("_");
            // Hyphens instead of colons keep the name valid on Windows. The time has one-second
            // resolution, so two reports from the same machine in the same second get the same
            // name.
            builder.Append(DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
            builder.Append(".pdf");
            return builder;
        }

        /// <summary>
        /// Formats the Collection.so as to display in the system status view
        /// </summary>
        /// <param name="collection">Sysem status collectio</param>
        /// <returns>Collection of System Status</returns>
        public ObservableCollection<SystemStatusModel> FormatComponentCollection(ComponentCollection<Component> collection)
        {
            ObservableCollection<SystemStatusModel> systemStatusmodelCollection = new ObservableCollection<SystemStatusModel>();
            foreach (Component component in collection.Components)
            {
                // Every component must have a non-null Type, because Equals is called on it.
                if (!component.Type.Equals("SourceAndTargetVersion", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (ComponentItem item in component.ComponentItems)
                    {
                        SystemStatusModel model = new SystemStatusModel();
                        model.Type = component.Type;
                        // Attribute positions 0 to 4 hold name, value, expected value, procedure
                        // and item type; an item with fewer than five attributes throws here.
                        model.DataName = item.Attributes[0].Value.ToString();
                        model.DataValue = item.Attributes[1].Value.ToString();
                        model.ExpectedValue = item.Attributes[2].Value.ToString();
                        model.ExpectedProcedure = item.Attributes[3].Value.ToString();
                        // Enum.Parse takes a case-sensitive member name or a numeric string;
                        // anything else throws ArgumentException and stops the whole formatting. A
                        // numeric string outside the defined members parses without error.
                        model.UpgradeAdvisorItemType = (UpgradeAdvisorItemType)Enum.Parse(typeof(UpgradeAdvisorItemType), item.Attributes[4].Value.ToString());
                        systemStatusmodelCollection.Add(model);
                    }
                }
            }

            return systemStatusmodelCollection;
        }

        /// <summary>
        /// Attach File Dialog to append log file with system status information
        /// </summary>
        /// <param name="arg">Psarameter</param>
        public void Attach(object arg)
        {
            // The dialog is not shown here; it is handed to whatever listens for "Attach", which
            // shows it and handles the chosen file.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = "PDF Files (*.pdf)|*pdf|All Files (*.*)|*.*";
            string processingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DirectoryInfo archivesDirectory = new DirectoryInfo(Path.Combine(processingDirectory, StaticMessageTypes.Archives));

            // Falls back to the assembly folder when Archives has not been created yet;
            // GetProductSystemInformation creates it.
            if (archivesDirectory.Exists)
            {
                dialog.InitialDirectory = archivesDirectory.FullName;
            }
            else
            {
                dialog.InitialDirectory = processingDirectory;
            }

            Messenger.Default.Notify("Attach", dialog);
        }
        #endregion Methods
    }
}
