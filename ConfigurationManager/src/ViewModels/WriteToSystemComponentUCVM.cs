/*
 * Builds the data behind the wizard page that lists an archive's components and its historical and
 * archived databases. All the work happens in the constructor. It filters the archive to content
 * components and turns the history and archived components' items into list entries. It adds up an
 * estimated restore size and finds the free space on the drive holding SQL Server. Then it formats
 * the warning that sets the two figures side by side. The registry search that locates SQL Server
 * is a public static helper.
 */
namespace ConfigurationManager.ViewModels
{
    using ConfigurationManager.Controller;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.UIBase;
    using ConfigurationManager.Model;
    using ConfigurationManager.Localization;
    using System.Collections.ObjectModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.Constants;
    using ConfigurationManager.Helper;
    using System.IO;
    using Microsoft.Win32;
    using System.Linq;
    using System;

    /// <summary>
    /// Manages logic for the control displaying archive components for
    /// use with the <see cref="WriteToSystemWizardUCVM"/>
    /// </summary>
    public class WriteToSystemComponentUCVM : ViewModelBase
    {
        #region Fields

        private readonly IWriteToSystemController _writeToSystemController;
        /// <summary>
        /// Set once in the constructor. The private setter raises no change notification, so
        /// replacing it later would not refresh bindings.
        /// </summary>
        private ObservableCollection<Component> _componentTypes;
        private Boolean _includeHistoricalData;
        private Boolean _includeArchivedData;
        private string _restoreSizeInformation;
        private Boolean _allowIncludeHistoricalData;
        private Boolean _allowIncludeArchivedData;

        #endregion 

        #region Properties

        /// <summary>
        /// Gets the HistoryDataCollection.
        /// </summary>
        public ObservableCollection<HistoricalDataInfo> HistoryDataCollection { get; set; }

        /// <summary>
        /// Gets the ArchivedHistoryDataCollection.
        /// </summary>
        public ObservableCollection<HistoricalDataInfo> ArchivedHistoryDataCollection { get; set; }

        /// <summary>
        /// Gets and  Sets the the write to system type.
        /// </summary>
        public string WriteToSystemType { get; set; }

        /// <summary>
        /// Stays null when no SQL Server path is found in the registry. The warning text then gets
        /// an empty value in its place.
        /// </summary>
        public string FreeDriveSpace { get; set; }

        /// <summary>
        /// Each database's size counts twice in this sum. Sizes are passed to the byte converter,
        /// so they are taken as bytes.
        /// </summary>
        public double TotalRestoreSize { get; set; }

        /// <summary>
        /// Gets and sets the Restore size information.
        /// </summary>
        public string RestoreSizeInformation
        {
            get
            {
                return _restoreSizeInformation;
            }
            set
            {
                _restoreSizeInformation = value;
                NotifyPropertyChanged(() => RestoreSizeInformation);
            }
        }

        /// <summary>
        /// Gets and sets the IncludeHistoricalData Boolean value.
        /// </summary>
        public Boolean IncludeHistoricalData
        {
            get
            {
                return _includeHistoricalData;
            }
            set
            {
                _includeHistoricalData = value;
                NotifyPropertyChanged(() => IncludeHistoricalData);
            }
        }

        /// <summary>
        /// Gets and sets the IncludeArchivedData Boolean value.
        /// </summary>
        public Boolean IncludeArchivedData
        {
            get
            {
                return _includeArchivedData;
            }
            set
            {
                _includeArchivedData = value;
                NotifyPropertyChanged(() => IncludeArchivedData);
            }
        }

        /// <summary>
        /// Gets and sets the AllowIncludeHistoricalData Boolean value.
        /// </summary>
        public Boolean AllowIncludeHistoricalData
        {
            get
            {
                return _allowIncludeHistoricalData;
            }
            set
            {
                _allowIncludeHistoricalData = value;
                NotifyPropertyChanged(() => AllowIncludeHistoricalData);
            }
        }

        /// <summary>
        /// Gets and sets the AllowIncludeArchivedData Boolean value.
        /// </summary>
        public Boolean AllowIncludeArchivedData
        {
            get
            {
                return _allowIncludeArchivedData;
            }
            set
            {
                _allowIncludeArchivedData = value;
                NotifyPropertyChanged(() => AllowIncludeArchivedData);
            }
        }

        /// <summary>
        /// Gets and sets the component Types.
        /// </summary>
        public ObservableCollection<Component> ComponentTypes
        {
            get { return _componentTypes; }
            private set { _componentTypes = value; }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToSystemComponentUCVM"/> class.
        /// </summary>
        /// <param name="writeToSystemController">The write to system controller.</param>
        /// <param name="archiveComponents">The archive components.</param>
        public WriteToSystemComponentUCVM(IWriteToSystemController writeToSystemController, ComponentCollection<Component> archiveComponents)
        {
            _writeToSystemController = writeToSystemController;

            HistoryDataCollection = new ObservableCollection<HistoricalDataInfo>();
            ArchivedHistoryDataCollection = new ObservableCollection<HistoricalDataInfo>();
            TotalRestoreSize = 0;
            // With a null collection or null components, every list stays empty and the size stays
            // 0. The include flags then rest only on the controller's distributed-system check.
            if (archiveComponents != null && archiveComponents.Components != null)
            {
                ObservableCollection<Component> components = GetFilteredComponents(archiveComponents.Components, ComponentFilter.Content);
                ComponentTypes = new ObservableCollection<Component>(components);

                // Picks the first UIComponent whose operation type has the HistoryData flag. Any
                // later matches are ignored.
                Component hostoryDataComponent = archiveComponents.Components.Where
                    (c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.HistoryData)).FirstOrDefault();
                if (hostoryDataComponent != null)
                {
                    // Only the first item of the history component becomes an entry, so
                    // HistoryDataCollection holds at most one database.
                    ComponentItem item = (from componentItem in hostoryDataComponent.ComponentItems select componentItem).FirstOrDefault();
                    if (item != null)
                    {
                        var historyDataEntry = new HistoricalDataInfo();
                        historyDataEntry.DatabaseName = item.GetAttributeValue("DatabaseName");
                        // A missing Size attribute falls back to 0.0. It adds nothing to the
                        // total, and the entry still appears.
                        var size = (double)item.GetAttributeValue("Size",0.0);
                        // For example, history size 1,000 plus archived sizes 2,000 and 3,000 give
                        // TotalRestoreSize 2,000 + 4,000 + 6,000 = 12,000.
                        var sqlRestoreSize = size * 2;
                        TotalRestoreSize += sqlRestoreSize; 
                        historyDataEntry.Size = byteToRespectiveKBMBGBConverter(size, false); 
                        // Missing dates fall back to DateTime.MinValue rather than null.
                        var startDate = (DateTime)item.GetAttributeValue("StartDate", DateTime.MinValue);
                        historyDataEntry.StartDate = startDate;
                        var endDate = (DateTime)item.GetAttributeValue("EndDate", DateTime.MinValue);
                        historyDataEntry.EndDate = endDate;
                        historyDataEntry.IncludeInArchive = true;
                        HistoryDataCollection.Add(historyDataEntry);
                    }
                }
                Component archivedComponent = archiveComponents.Components.Where 
                    (c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.ArchivedData)).FirstOrDefault();
                if (archivedComponent != null)
                {
                    // Unlike the history component, every item of the archived component becomes
                    // an entry.
                    foreach (ComponentItem item in (from componentItem in archivedComponent.ComponentItems select componentItem))
                    {
                        var historyDataEntry = new HistoricalDataInfo();
                        historyDataEntry.DatabaseName = item.GetAttributeValue("DatabaseName");
                        var size = (double)item.GetAttributeValue("Size", 0.0);
                        var sqlRestoreSize = size * 2;
                        TotalRestoreSize += sqlRestoreSize;
                        historyDataEntry.Size = byteToRespectiveKBMBGBConverter(size,false);
                        var startDate = (DateTime)item.GetAttributeValue("StartDate", DateTime.MinValue);
                        historyDataEntry.StartDate = startDate;
                        var endDate = (DateTime)item.GetAttributeValue("EndDate", DateTime.MinValue);
                        historyDataEntry.EndDate = endDate;
                        historyDataEntry.IncludeInArchive = true;
                        ArchivedHistoryDataCollection.Add(historyDataEntry);
                    }
                }
            }
            // The include flags can be true even with no entries, when the controller reports a
            // distributed system or archive. The allow flags need at least one entry, so Include
            // can be true while Allow is false.
            IncludeHistoricalData = (HistoryDataCollection.Any()) || _writeToSystemController.IsDistributedSystemOrArchive(archiveComponents);
            IncludeArchivedData = (ArchivedHistoryDataCollection.Any()) || _writeToSystemController.IsDistributedSystemOrArchive(archiveComponents);

            AllowIncludeHistoricalData = (HistoryDataCollection.Any());
            AllowIncludeArchivedData = (ArchivedHistoryDataCollection.Any());
            string systemDrive = GetSqlServerInstalledDrivePath();
            if (!string.IsNullOrEmpty(systemDrive))
            {
                // systemDrive is a root such as "C:\" from GetSqlServerInstalledDrivePath, which
                // DriveInfo accepts.
                var driveInfo = new DriveInfo(systemDrive);
                FreeDriveSpace = byteToRespectiveKBMBGBConverter(driveInfo.TotalFreeSpace, true);
            }
            // Total size is shown in converted units, passed with true like the free space, while
            // each entry's own size is converted with false.
            RestoreSizeInformation = String.Format(ResXLocalization.GetString("WTS_OPTION_HISTORICAL_DATA_WARNING"), byteToRespectiveKBMBGBConverter(TotalRestoreSize, true), FreeDriveSpace);
        }
        
        #endregion

        #region Private Methods
        private string GetSqlServerInstalledDrivePath()
        {
            string path = null;
            // Picks the 64-bit view on a 64-bit OS, so a 32-bit process still reads the 64-bit SQL
            // Server keys instead of the redirected ones.
            RegistryView regView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView))
            {
                // Searches the whole SQL Server subtree for the first key holding a SQLPath value.
                // If the SQL Server key is absent, OpenSubKey gives null and SearchKey returns
                // null.
                RegistryKey sqlKey = SearchKey(hklm.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server", false), "SQLPath");
                if (sqlKey != null && sqlKey.GetValue("SQLPath") != null)
                {
                    path = sqlKey.GetValue("SQLPath").ToString();
                }
            }
            if (path == null)
            {
                return string.Empty;
            }
            // Keeps only the root, for example "C:\Program Files\SQL" gives "C:\". An empty result
            // means no path was found.
            return Path.GetPathRoot(path);
        }
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Method returns key from registry
        /// </summary>
        /// <param name="rootKey">Registry key</param>
        /// <param name="target">Key to be compared</param>
        public static RegistryKey SearchKey(RegistryKey rootKey, string target)
        {
            // A null key, such as an absent or unopenable subkey, ends that branch. This is what
            // stops the recursion on missing keys.
            if (rootKey == null)
            {
                return null;
            }
            // The key itself wins before any child is examined, so the search is depth-first in
            // the order GetSubKeyNames returns names.
            if (rootKey.GetValueNames().Contains(target))
            {
                return rootKey;
            }
            foreach (string keyName in rootKey.GetSubKeyNames())
            {
                // The first match found in any child subtree is returned at once, and later
                // siblings are not visited.
                RegistryKey key = SearchKey(rootKey.OpenSubKey(keyName, false), target);
                if (key != null)
                {
                    return key;
                }
            }
            return null;
        }
        #endregion 
    }
}
