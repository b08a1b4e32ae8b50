using System;
using System.Collections.Generic;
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
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Localization;
using ConfigurationManager.Model;
using ConfigurationManager.ProductActivator;
using ConfigurationManager.UIBase;
using Microsoft.Win32;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// Up-gradation advisor
    /// </summary>
    public class UpgradeAdvisorVM : DiskSpaceCheckViewModelBase
    {
        #region Data_Members
        private IUpgradeAdvisorController _controller;

        private ICommand _analyzeCommand;

        private ICommand _attachCommand;

        private ICommand _exportCommand;

        private string _currentCYMEVIAVersion;

        private string _sourceToTarget;

        private IList<string> _targetCYMEVIAVersionCollection;

        private string _selectedVersion;

        private string _upgradeGridDefaultText;

        private ComponentCollection<Component> _invariantComponents;

        private ComponentCollection<Component> _sourceAndTargetComponents;

        private ICollectionView _customerView;

        string IntialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        #endregion Data_Members

        #region Constructor_Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeAdvisorVM"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public UpgradeAdvisorVM(IUpgradeAdvisorController controller)
        {
            _controller = controller;
            _analyzeCommand = new RelayCommand(Analyze);
            _exportCommand = new RelayCommand(Save);
            _attachCommand = new RelayCommand(Attach);
            // Registered in the constructor, so every instance receives archived report data. The
            // disk-space requests are answered only while Save exports.
            Messenger.Default.Register(SharedMessageTypes.GetAnalyzedUpgradeData, LoadAnalzedDataFromArchive);
        }

        #endregion Constructor_Destructor

        #region Properties

        /// <summary>
        ///     Gets or sets the current cymevia version.
        /// </summary>
        /// <value>
        ///     The current cymevia version.
        /// </value>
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
        ///     Gets or sets the source to target.
        /// </summary>
        /// <value>
        ///     The source to target.
        /// </value>
        public string SourceToTarget
        {
            get
            {
                return _sourceToTarget;
            }

            set
            {
                _sourceToTarget = value;
                NotifyPropertyChanged(() => SourceToTarget);
            }
        }

        /// <summary>
        /// Gets or sets the target cymevia versions.
        /// </summary>
        public IList<string> TargetCYMEVIAVersionCollection
        {
            get
            {
                return _targetCYMEVIAVersionCollection;
            }
            set
            {
                _targetCYMEVIAVersionCollection = value;
                NotifyPropertyChanged(() => TargetCYMEVIAVersionCollection);
            }
        }

        /// <summary>
        ///     Gets or sets the selected version.
        /// </summary>
        /// <value>
        ///     The selected version.
        /// </value>
        public string SelectedVersion
        {
            get
            {
                return _selectedVersion;
            }

            set
            {
                _selectedVersion = value;
                NotifyPropertyChanged(() => SelectedVersion);
            }
        }

        /// <summary>
        /// Gets or sets the upgrade grid default text.
        /// </summary>
        /// <value>
        /// The upgrade grid default text.
        /// </value>
        public string UpgradeGridDefaultText
        {
            get
            {
                return _upgradeGridDefaultText;
            }

            set
            {
                _upgradeGridDefaultText = value;
                NotifyPropertyChanged(() => UpgradeGridDefaultText);
            }
        }

        /// <summary>
        ///     Gets or sets the analyze command.
        /// </summary>
        /// <value>
        ///     The analyze command.
        /// </value>
        public ICommand AnalyzeCommand
        {
            get
            {
                return _analyzeCommand;
            }

            set
            {
                _analyzeCommand = value;
            }
        }

        /// <summary>
        ///     Gets or sets the export command.
        /// </summary>
        /// <value>
        ///     The export command.
        /// </value>
        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand;
            }

            set
            {
                _exportCommand = value;
            }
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
        /// Gets or sets the source and target components.
        /// </summary>
        public ComponentCollection<Component> SourceAndTargetComponents
        {
            get
            {
                return _sourceAndTargetComponents;
            }

            set
            {
                _sourceAndTargetComponents = value;
            }
        }

        /// <summary>
        /// Gets or sets the customer view.
        /// </summary>
        public ICollectionView DataGridCollection
        {
            get
            {
                return _customerView;
            }

            set
            {
                _customerView = value;
                NotifyPropertyChanged(() => DataGridCollection);
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Analyzes the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        public void Analyze(object param)
        {
            // Instantiate the UpdateCollection
            InvariantComponents = new ComponentCollection<Component>();

            CancellationTokenSource cts = new CancellationTokenSource();
            IUpgradeAdvisor advisor = ProductActivator.ProductActivator.GetUpgradeAdisor(ConfigurationManagerUseCases.CM1);
            // Added before the advisor fills the collection so the analysis receives source and
            // target; FormatComponentCollection keeps it out of the grid rows.
            InvariantComponents.Components.Add(GetSourceAndTargetVersion());
            // The advisor fills InvariantComponents in place, and Save later exports this same
            // collection.
            advisor.Analyze(InvariantComponents, cts);
            ObservableCollection<UpgradeAdvisorItem> Advisorcollection = FormatComponentCollection(InvariantComponents);
            // A new collection per run gives a new default view, so the grouping below is added
            // once per view.
            DataGridCollection = CollectionViewSource.GetDefaultView(Advisorcollection);
            // "Type" names the UpgradeAdvisorItem property the grid groups by; renaming that
            // property breaks the grouping.
            DataGridCollection.GroupDescriptions.Add(new PropertyGroupDescription("Type"));
            DataGridCollection.Refresh();
        }

        /// <summary>
        /// Gets the source and target version.
        /// </summary>
        /// <returns>Component for Source and Target Versions</returns>
        public Component GetSourceAndTargetVersion()
        {
            Component targetVersions = new Component { Type = "SourceAndTargetVersion" };

            ComponentItem sourceTargetitem = new ComponentItem();
            sourceTargetitem.Name = "SourceVersion";
            // Reads CurrentCYMEVIAVersion and SelectedVersion at call time; PopulateTargetversions
            // sets both, so it has to run first or both items carry null.
            sourceTargetitem.DisplayName = CurrentCYMEVIAVersion;
            sourceTargetitem.Processed = true;
            targetVersions.ComponentItems.Add(sourceTargetitem);

            ComponentItem targetitem = new ComponentItem();
            targetitem.Name = "TargetVersion";
            targetitem.DisplayName = SelectedVersion;
            targetitem.Processed = true;
            targetVersions.ComponentItems.Add(targetitem);

            return targetVersions;
        }

        /// <summary>
        ///     Returns a default file name for this output.
        ///     Will include the computer name, so that it can be unique.
        /// </summary>
        /// <returns>
        ///     A file name
        /// </returns>
        private StringBuilder GetDefaultUpgradeAdvisorFileName()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("upgradeAdvisor");
            builder.Append("-");
            builder.Append(Environment.MachineName);
            builder.Append("_");
            builder.Append(DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
            builder.Append(".pdf");
            return builder;
        }

        /// <summary>
        /// Exports the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        public void Save(object param)
        {
            if (InvariantComponents == null)
            {
                return;
            }

            CancellationTokenSource cts = new CancellationTokenSource();
            IUpgradeAdvisor advisor = ProductActivator.ProductActivator.GetUpgradeAdisor(ConfigurationManagerUseCases.CM1);
            // The default name follows GetDefaultUpgradeAdvisorFileName; with machine name HOST1
            // it starts "upgradeAdvisor-HOST1_" and ends with the timestamp and ".pdf".
            string nameForFile = DialogService.OpenSaveFileDialog(GetDefaultUpgradeAdvisorFileName().ToString(), "PDF Files (*.pdf)|*pdf");
            // Exports InvariantComponents, set by Analyze or by LoadAnalzedDataFromArchive.
            ExportReport(() => advisor.Save(
                nameForFile,
                InvariantComponents,
                cts));
        }

        /// <summary>
        ///     Populates the target versions for the application installed
        /// </summary>
        public void PopulateTargetversions()
        {
            // Instantiate the UpdateCollection
            SourceAndTargetComponents = new ComponentCollection<Component>();

            CancellationTokenSource cts = new CancellationTokenSource();
            IUpgradeAdvisor advisor = ProductActivator.ProductActivator.GetUpgradeAdisor(ConfigurationManagerUseCases.CM1);
            advisor.GetSourceAndTargetVersions(SourceAndTargetComponents, cts);

            // A new list of the offered target versions replaces whatever versions were offered before.
            List<string> targetVersionList = new List<string>();
            var targetComponent = SourceAndTargetComponents.Components.Where(type => type.Type == "TargetVersions").SingleOrDefault();
            if (targetComponent != null)
            {
                foreach (ComponentItem item in targetComponent.ComponentItems)
                {
                    targetVersionList.Add(item.Attributes[0].Value.ToString());
                }
            }

            TargetCYMEVIAVersionCollection = targetVersionList;
            // The last offered version, as GetVersionsinfo would give it.
            string targetversions = targetVersionList.LastOrDefault() ?? string.Empty;

            // The list is assigned just above, so this branch always runs and SelectedVersion
            // becomes the last target version found, or empty if none.
            if (TargetCYMEVIAVersionCollection != null)
            {
                SelectedVersion = targetversions;
            }

            // GetVersionsinfo never returns null, so the Equals call below always has a target.
            CurrentCYMEVIAVersion = GetVersionsinfo(SourceAndTargetComponents, "SourceVersion");
            // With CurrentCYMEVIAVersion "A" and SelectedVersion "B" this shows "A to B".
            SourceToTarget = string.Format("{0} to {1}", CurrentCYMEVIAVersion, SelectedVersion);

            // When no versions were found both sides are empty and compare equal, so the "latest"
            // welcome text is shown.
            if (CurrentCYMEVIAVersion.Equals(SelectedVersion, StringComparison.OrdinalIgnoreCase))
            {
                UpgradeGridDefaultText = ResXLocalization.GetString("WELCOME_TEXT_LATEST_UPGRADEADVISOR");
            }
            else
            {
                UpgradeGridDefaultText = ResXLocalization.GetString("WELCOME_TEXT_UPGRADEADVISOR");
            }
        }

        /// <summary>
        /// Loads the analzed data from archive.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>object null</returns>
        public object LoadAnalzedDataFromArchive(object param)
        {
            // param must be a ComponentCollection<Component>; anything else becomes null and
            // FormatComponentCollection throws NullReferenceException.
            ComponentCollection<Component> components = param as ComponentCollection<Component>;
            ObservableCollection<UpgradeAdvisorItem> Advisorcollection = FormatComponentCollection(components);
            InvariantComponents = components;
            DataGridCollection = CollectionViewSource.GetDefaultView(Advisorcollection);
            DataGridCollection.GroupDescriptions.Add(new PropertyGroupDescription("Type"));
            DataGridCollection.Refresh();
            // Always returns null.
            return null;
        }

        /// <summary>
        /// Gets the versions.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="typeValue">Component Type</param>
        /// <returns>Source version</returns>
        public string GetVersionsinfo(ComponentCollection<Component> collection, string typeValue)
        {
            string version = string.Empty;
            // SingleOrDefault throws InvalidOperationException when two components share the type;
            // the last item's first attribute wins, and no match gives the empty string.
            var soureTarget = collection.Components.Where(type => type.Type == typeValue).SingleOrDefault();
            if (soureTarget != null)
            {
                foreach (ComponentItem item in soureTarget.ComponentItems)
                {
                    version = item.Attributes[0].Value.ToString();
                }
            }

            return version;
        }

        /// <summary>
        /// Formats the component collection.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns> ObservableCollection of UpgradeAdvisorItem </returns>
        public ObservableCollection<UpgradeAdvisorItem> FormatComponentCollection(ComponentCollection<Component> collection)
        {
            ObservableCollection<UpgradeAdvisorItem> Advisorcollection = new ObservableCollection<UpgradeAdvisorItem>();
            foreach (Component component in collection.Components)
            {
                // Components with a null Type are skipped here, as is the source and target
                // component.
                if (component.Type != null && !component.Type.Equals("SourceAndTargetVersion", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (ComponentItem item in component.ComponentItems)
                    {
                        UpgradeAdvisorItem model = new UpgradeAdvisorItem();
                        model.Type = component.Type;
                        // Attribute positions 0 to 4 hold name, value, expected value, procedure
                        // and item type; fewer than five attributes throws.
                        model.DataName = item.Attributes[0].Value.ToString();
                        model.DataValue = item.Attributes[1].Value.ToString();
                        model.ExpectedValue = item.Attributes[2].Value.ToString();
                        model.ExpectedProcedure = item.Attributes[3].Value.ToString();
                        // Enum.Parse takes a case-sensitive member name or a numeric string;
                        // anything else throws ArgumentException and stops the whole formatting.
                        model.UpgradeAdvisorItemType = (UpgradeAdvisorItemType)Enum.Parse(typeof(UpgradeAdvisorItemType), item.Attributes[4].Value.ToString());
                        Advisorcollection.Add(model);
                    }
                }
            }

            return Advisorcollection;
        }

        /// <summary>
        ///     Shows Validation message based on diskspace
        /// </summary>
        /// <param name="arg">DiskSpaceMessage</param>
        /// <returns>
        ///     Always true
        /// </returns>
        protected object ShowDiskSpaceValidationMessage(object arg)
        {
            // Disk-space messages are answered with true without any check.
            return true;
        }

        /// <summary>
        /// Attach File Dialog to append log file with upgrade advisor information
        /// </summary>
        /// <param name="arg">Parameter</param>
        public void Attach(object arg)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = "PDF Files (*.pdf)|*pdf|All Files (*.*)|*.*";
            string processingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DirectoryInfo archivesDirectory = new DirectoryInfo(Path.Combine(processingDirectory, StaticMessageTypes.Archives));

            if (archivesDirectory.Exists)
            {
                // Falls back to the assembly folder when Archives does not exist yet.
                dialog.InitialDirectory = archivesDirectory.FullName;
            }
            else 
            {
                dialog.InitialDirectory = processingDirectory;
            }

            // The dialog is not shown here; the "Attach" listener shows it and handles the chosen
            // file.
            Messenger.Default.Notify("Attach", dialog);
        }

        /// <summary>
        /// Clears the analyzed upgrade data.
        /// </summary>
        public void ClearAnalyzedUpgradeData()
        {
            // Only the view is cleared; InvariantComponents stays, so Save still exports the last
            // analysis.
            DataGridCollection = null;
        }
       
        #endregion Methods
    }
}
