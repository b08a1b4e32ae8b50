using ConfigurationManager.Controller;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.Model;
using ConfigurationManager.UIBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// View model for SaveToArchiveOptionsUC
    /// </summary>
    public class SaveToArchiveOptionsUCVM : ViewModelBase
    {
        /// <summary>
        /// private variables
        /// </summary>
        private bool _isPasswordProtected;
        private bool _includeHistoricalData;
        private string _ionNetworkBackupFilePath;
        private string _appModsBackupFilePath;
        private string _ionDataBackupFilePath;
        private string _password;
        private string _passwordVerification;
        private bool? _proceed;
        private string _backupSizeInformation;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _deleteArchivedDB;
        private ICommand _browseAppModsDb;
        private ICommand _browseIonNetworkDb;
        private ICommand _browseIonDataDb;
        private readonly IConfigManagerUiController _configurationManagerController;
        private readonly ComponentCollection<Component> _readFromSystemComponents;
        private string _saveActionDetails;

        /// <summary>
        /// Collection of Historical data where Customer DB come from
        /// </summary>
        public ObservableCollection<HistoricalDataInfo> HistoryDataCollection { get; set; }

        /// <summary>
        /// Collection of Historical data which shows what are the Archived Customer database are added to Archive
        /// </summary>
        public static ObservableCollection<HistoricalDataInfo> ArchivedHistoricalDataCollection { get; set; }

        /// <summary>
        /// Property to check if system is distributed or not 
        /// <value>True/False</value>
        /// </summary>
        public bool IsDistributedSystem { get; set; }

        /// <summary>
        /// Total backupsize for PA DB and PDB/HDS DB
        /// </summary>
        public string BackupSize { get; set; }

        /// <summary>
        /// Information text about the backup size
        /// </summary>
        public string BackupSizeInformation
        {
            get { return _backupSizeInformation; }
            set
            {
                _backupSizeInformation = value;
                NotifyPropertyChanged(() => BackupSizeInformation);
            }
        }
        
        /// <summary>
        /// property for callback
        /// </summary>
        public bool? Proceed
        {
            get
            {
                return _proceed;
            }
            set
            {
                _proceed = value;
                NotifyPropertyChanged(() => Proceed);
            }
        }
        
        /// <summary>
        /// Property to know whether the archive is password protected or not
        /// </summary>
        public bool IsPasswordProtected
        {
            get
            {
                return _isPasswordProtected;
            }
            set
            {
                _isPasswordProtected = value;
                // Make sure to clear out the txt fields if they uncheck the protection option
                if (_isPasswordProtected == false)
                    ClearPasswordFields();
                NotifyPropertyChanged(() => IsPasswordProtected);
                NotifyPropertyChanged(() => IsPasswordEmpty);
            }
        }

        /// <summary>
        /// Whether any historical data is chosen to be included in the archive
        /// </summary>
        public bool IncludeHistoricalData
        {
            // The getter ignores _includeHistoricalData and is true only while at least one entry
            // in HistoryDataCollection is marked IncludeInArchive. The setter only raises the
            // change notification so that bindings read the getter again.
            get { return HistoryDataCollection.Any(c => c.IncludeInArchive); }
            set
            {
                _includeHistoricalData = value;
                NotifyPropertyChanged(() => IncludeHistoricalData);
            }
        }

        /// <summary>
        /// Details of the action done
        /// </summary>
        public string SaveActionDetails
        {
            get { return _saveActionDetails; }
            set
            {
                _saveActionDetails = value;
                NotifyPropertyChanged(() => SaveActionDetails);
            }
        }

        /// <summary>
        /// Whether to included Chosen Archived historical data
        /// </summary>
        public bool IncludeArchivedHistoricalData
        {
            // This reads the static collection, so it reflects what the most recently constructed
            // instance filled in.
            get { return ArchivedHistoricalDataCollection.Any(c => c.IncludeInArchive); }
        }
        /// <summary>
        /// Full location of the back up file for Network DB
        /// </summary>
        public string IonNetworkBackupFilePath
        {
            get
            {
                return _ionNetworkBackupFilePath;
            }
            set
            {
                _ionNetworkBackupFilePath = value;
                NotifyPropertyChanged(() => IonNetworkBackupFilePath);
            }
        }
        /// <summary>
        /// Full location of the back up file for AppMODS DB
        /// </summary>
        public string AppModsBackupFilePath
        {
            get
            {
                return _appModsBackupFilePath;
            }
            set
            {
                _appModsBackupFilePath = value;
                NotifyPropertyChanged(() => AppModsBackupFilePath);
            }
        }

        /// <summary>
        /// Full location of the back up file for Data DB
        /// </summary>
        public string IonDataBackupFilePath
        {
            get
            {
                return _ionDataBackupFilePath;
            }
            set
            {
                _ionDataBackupFilePath = value;
                NotifyPropertyChanged(() => IonDataBackupFilePath);
            }
        }

        /// <summary>
        /// Gets or sets Password
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                NotifyPropertyChanged(() => Password);
                NotifyPropertyChanged(() => PasswordsMatch);
                // IsPasswordEmpty depends only on Password, which is why the PasswordVerification
                // setter does not raise it.
                NotifyPropertyChanged(() => IsPasswordEmpty);
            }
        }

        /// <summary>
        /// Gets or sets PasswordVerification
        /// </summary>
        public string PasswordVerification
        {
            get
            {
                return _passwordVerification;
            }
            set
            {
                _passwordVerification = value;
                NotifyPropertyChanged(() => PasswordVerification);
                NotifyPropertyChanged(() => PasswordsMatch);
            }
        }
        /// <summary>
        /// Compare the two passwords and allow Ok button only if its a match
        /// </summary>
        public bool PasswordsMatch
        {
            get
            {
                // A blank or whitespace-only password always counts as matching. Otherwise the
                // verification must be non-blank and equal by ordinal comparison: "abc" and "abc"
                // match, "abc" and "ABC" do not.
                return this.IsPasswordEmpty || (!string.IsNullOrWhiteSpace(PasswordVerification) && Password == PasswordVerification);
            }
        }

        /// <summary>
        /// Tells if the password entry box is left blank or not
        /// </summary>
        public bool IsPasswordEmpty
        {
            get
            {
                return string.IsNullOrWhiteSpace(Password);
            }
        }
        /// <summary>
        /// Gets Command for Cancel button
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Gets Command For Ok button
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return _okCommand;
            }
        }

        /// <summary>
        /// Gets Command For DeleteArchivedDB button
        /// </summary>
        public ICommand DeleteArchivedDBCommand
        {
            get
            {
                return _deleteArchivedDB;
            }
        }

        /// <summary>
        /// Gets Command for select Appmods backup file
        /// </summary>
        public ICommand BrowseAppModsDb
        {
            get
            {
                return _browseAppModsDb;
            }
        }

        /// <summary>
        /// Gets Command for select IonNetwork backup file
        /// </summary>
        public ICommand BrowseIonNetworkDb
        {
            get
            {
                return _browseIonNetworkDb;
            }
        }

        /// <summary>
        /// Gets Command for select IonData backup file
        /// </summary>
        public ICommand BrowseIonDataDb
        {
            get
            {
                return _browseIonDataDb;
            }
        }

        /// <summary>
        /// initialized command 
        /// </summary>
        /// <param name="configurationManagerController">Controller</param>
        /// <param name="isDistributedSystem">distributed or not</param>
        public SaveToArchiveOptionsUCVM(IConfigManagerUiController configurationManagerController, bool isDistributedSystem)
        {
            _configurationManagerController = configurationManagerController;
            // The collection reference is taken once here. If the controller later replaces
            // InvariantComponents, this instance does not see it.
            _readFromSystemComponents = configurationManagerController.ReadFromSystemBtnVm.InvariantComponents;
            // Initialize window commands
            this._okCommand = new RelayCommand(OkClickHandler, CanExecuteOkClick);
            this._cancelCommand = new RelayCommand(CancelClickHandler);
            this._deleteArchivedDB = new RelayCommand(DeleteArchivedDBCommandHandler);
            this._browseAppModsDb = new RelayCommand(BrowseAppModsDBCommandHandler);
            this._browseIonNetworkDb = new RelayCommand(BrowseIonNetworkDBCommandHandler);
            this._browseIonDataDb = new RelayCommand(BrowseIonDataDBCommandHandler);
            // The static collection is replaced on every construction. It must exist before
            // FillHistoricalDataInformation calls Clear on it; moving this line below that call
            // would throw on the first instance whenever components are present.
            ArchivedHistoricalDataCollection = new ObservableCollection<HistoricalDataInfo>();

            IsDistributedSystem = isDistributedSystem;
            // Other code gets the options and the byte total by sending these message types, and
            // this instance answers them; handlers of an earlier instance are dropped first.
            Messenger.Default.UnRegister(SharedMessageTypes.GetSaveToArchiveOptions);
            Messenger.Default.UnRegister(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved);
            Messenger.Default.Register(SharedMessageTypes.GetSaveToArchiveOptions, GetSaveToArchiveOptions);
            Messenger.Default.Register(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved, GetDiskConsumptionInBytesForDatabasesToBeSaved);

            // This runs last because it needs _readFromSystemComponents and the static archived
            // collection set above.
            FillHistoricalDataInformation();
        }

        /// <summary>
        /// For SaveTOArchive , retrieve the information of all the Historical custom database . Used to fill HistoricalData collection
        /// </summary>
        private void FillHistoricalDataInformation()
        {
            HistoryDataCollection = new ObservableCollection<HistoricalDataInfo>();
            // With no components read from the system, both collections stay empty, so
            // IncludeHistoricalData and IncludeArchivedHistoricalData are false.
            if (_readFromSystemComponents != null && _readFromSystemComponents.Components != null)
            {
                // Identify the PA databases to include in the backup
                Component readFromSystemComponentCollection = _readFromSystemComponents.Components.Where(c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.Save)).FirstOrDefault();
                if (readFromSystemComponentCollection != null)
                {
                    foreach (ComponentItem item in readFromSystemComponentCollection.ComponentItems)
                    {
                        // Items without attributes are skipped. The archived items below get no
                        // such check.
                        if (item != null && item.Attributes.Any())
                        {
                            string size = item.GetAttributeValue("BackupSize");
                            // Every item overwrites BackupSize, so the value left is the one from
                            // the last item with attributes. Int64.Parse throws on a non-numeric
                            // size; only a null value falls back to "0".
                            BackupSize = size != null ? byteToRespectiveKBMBGBConverter(Int64.Parse(size, CultureInfo.InvariantCulture), true) : "0";
                            string sizeInBytes = item.GetAttributeValue("Size");
                            string startDate = item.GetAttributeValue("StartDate");
                            string endDate = item.GetAttributeValue("EndDate");

                            // A missing start or end date becomes DateTime.MinValue or
                            // DateTime.MaxValue, which gives an open-ended range. RoundtripKind
                            // keeps the Kind written in the text, so a value ending in Z parses as
                            // Utc. Every entry starts out included.
                            HistoricalDataInfo historicalData = new HistoricalDataInfo()
                            {
                                DatabaseName = item.GetAttributeValue("DatabaseName"),
                                Size = sizeInBytes != null ? byteToRespectiveKBMBGBConverter(Int64.Parse(sizeInBytes, CultureInfo.InvariantCulture), false) : "0",
                                StartDate = string.IsNullOrEmpty(startDate) ? DateTime.MinValue : DateTime.Parse(startDate, null, DateTimeStyles.RoundtripKind),
                                EndDate = string.IsNullOrEmpty(endDate) ? DateTime.MaxValue : DateTime.Parse(endDate, null, DateTimeStyles.RoundtripKind),
                                IncludeInArchive = true
                            };
                            HistoryDataCollection.Add(historicalData);
                        }
                    }
                }

                // Fill the Archived Custom DBs
                ArchivedHistoricalDataCollection.Clear();
                // This is the same lookup as above, but for the Archive flag. The collection was
                // cleared just before, so a repeated fill does not duplicate entries.
                Component readFromSysArchivedCustomerCollection = _readFromSystemComponents.Components.Where(c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.Archive)).FirstOrDefault();
                if (readFromSysArchivedCustomerCollection != null)
                {
                    foreach (ComponentItem item in readFromSysArchivedCustomerCollection.ComponentItems)
                    {
                        string dbName = item.GetAttributeValue("DatabaseName");
                        string sizeInBytes = item.GetAttributeValue("Size");
                        string startDate = item.GetAttributeValue("StartDate");
                        string endDate = item.GetAttributeValue("EndDate");

                        HistoricalDataInfo historicalData = new HistoricalDataInfo()
                        {
                            DatabaseName = dbName,
                            Size = sizeInBytes != null ? byteToRespectiveKBMBGBConverter(Int64.Parse(sizeInBytes, CultureInfo.InvariantCulture), false) : "0",
                            StartDate = string.IsNullOrEmpty(startDate) ? DateTime.MinValue : DateTime.Parse(startDate, null, DateTimeStyles.RoundtripKind),
                            EndDate = string.IsNullOrEmpty(endDate) ? DateTime.MaxValue : DateTime.Parse(endDate, null, DateTimeStyles.RoundtripKind),
                            IncludeInArchive = true
                        };
                        ArchivedHistoricalDataCollection.Add(historicalData);
                    }
                }
            }
        }

        /// <summary>
        /// Handles what happens when the user clicks the Cancel button
        /// </summary>
        /// <param name="obj">param</param>
        private void CancelClickHandler(object obj)
        {
            CloseDialogMessage closewindow = new CloseDialogMessage();
            closewindow.Result = false;
            closewindow.Sender = this;

            Messenger.Default.Notify(closewindow);
        }

        /// <summary>
        /// Handles what happens when the user clicks the OK button
        /// </summary>
        /// <param name="obj">param</param>
        private void OkClickHandler(object obj)
        {         
            CloseDialogMessage closewindow = new CloseDialogMessage();
            closewindow.Result = true;
            closewindow.Sender = this;

            Messenger.Default.Notify(closewindow);
        }

        /// <summary>
        /// Determines if Ok button should be enabled or not
        /// </summary>
        /// <param name="obj">param</param>
        /// <returns>Condition value</returns>
        private bool CanExecuteOkClick(object obj)
        {
            bool condition = true;
            // This is cleared on each evaluation so the message shows only the current problem, or
            // nothing once the checks pass.
            SaveActionDetails = null;

            StringBuilder actionBuilder = new StringBuilder();
            if (IsPasswordProtected)
            {
                // Emptiness is checked before the match test because PasswordsMatch is true for an
                // empty password. In the other order, an empty password would enable OK while
                // protection is on.
                if (IsPasswordEmpty)
                {
                    actionBuilder.AppendLine(ResXLocalization.GetString("STA_OPTION_PASSWORD_EMPTY"));
                    condition = false;
                }
                else if (!PasswordsMatch)
                {
                    actionBuilder.AppendLine(ResXLocalization.GetString("STA_OPTION_PASSWORDS_DO_NOT_MATCH"));
                    condition = false;
                }
            }
            if (actionBuilder.Length > 0)
            {
                // AppendLine leaves a trailing newline. TrimEnd strips any trailing carriage
                // return or line feed characters so the message has no blank last line.
                SaveActionDetails = actionBuilder.ToString().TrimEnd(System.Environment.NewLine.ToCharArray());
            }
            return condition;
        }

        /// <summary>
        /// Delete handler logic
        /// </summary>
        /// <param name="obj">Grid row object</param>
        private void DeleteArchivedDBCommandHandler(object obj)
        {
            HistoricalDataInfo historyData = obj as HistoricalDataInfo;
            // A parameter that is not a HistoricalDataInfo becomes null, and Remove then returns
            // false and changes nothing. A removed entry is also left out of
            // ArchivedHistoricalDataToInclude.
            ArchivedHistoricalDataCollection.Remove(historyData);
        }

        /// <summary>
        /// Browse AppMODS button handler logic
        /// </summary>
        /// <param name="obj">param</param>
        private void BrowseAppModsDBCommandHandler(object obj)
        {
            AppModsBackupFilePath = DialogService.OpenBrowseBackupFileDialog(obj);
        }

        /// <summary>
        /// Browse Ion Network button handler logic
        /// </summary>
        /// <param name="obj">param</param>
        private void BrowseIonNetworkDBCommandHandler(object obj)
        {
            IonNetworkBackupFilePath = DialogService.OpenBrowseBackupFileDialog(obj);
        }

        /// <summary>
        /// Browse Ion Data button handler logic
        /// </summary>
        /// <param name="obj">param</param>
        private void BrowseIonDataDBCommandHandler(object obj)
        {
            IonDataBackupFilePath = DialogService.OpenBrowseBackupFileDialog(obj);

            FileInfo fileInfo = new FileInfo(IonDataBackupFilePath);
            // This replaces the BackupSize computed from the system components with the size of
            // the chosen file.
            BackupSize = byteToRespectiveKBMBGBConverter(fileInfo.Length, true);
            NotifyPropertyChanged(() => BackupSize);
        }

        /// <summary>
        /// Logic to get the BackupArchiveOptions 
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private SaveToArchiveOptions GetSaveToArchiveOptions(object arg)
        {
            // A fresh snapshot is built on each request. Only the names of archived entries still
            // marked IncludeInArchive are passed. Password is empty after protection is turned
            // off.
            return new SaveToArchiveOptions
            {
                IsDistributedSystem = IsDistributedSystem,
                IncludeHistoricalData = IncludeHistoricalData,
                ArchivedHistoricalDataToInclude = ArchivedHistoricalDataCollection.Where(a => a.IncludeInArchive).Select(a => a.DatabaseName).ToArray(),
                AppModsBackupFilePath = AppModsBackupFilePath,
                IonNetworkBackupFilePath = IonNetworkBackupFilePath,
                IonDataBackupFilePath = IonDataBackupFilePath,
                Password = Password
            };
        }

        /// <summary>
        /// Gets disk space retrived for Historical/Archive DB
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private object GetDiskConsumptionInBytesForDatabasesToBeSaved(object arg)
        {
            // This sums raw byte counts, not the formatted strings shown in the grids.
            Int64 totalMemoryInByteIncludedinArchive = 0;
            // retrieve total byte  in database collection
            if (IncludeHistoricalData)
            {
                // Identify the PA databases to include in the backup
                Component readFromSystemComponentCollection = _readFromSystemComponents.Components.Where(c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.Save)).FirstOrDefault();
                if (readFromSystemComponentCollection != null)
                {
                    // Once any historical entry is included, the Size of every item in the Save
                    // component is added, not only the Size of the included entries.
                    foreach (ComponentItem item in readFromSystemComponentCollection.ComponentItems)
                    {
                        Int64 sizeInByte;
                        // TryParse leaves 0 on a missing or non-numeric value, so such an item
                        // adds nothing: sizes "1024" and "x" total 1024.
                        Int64.TryParse(item.GetAttributeValue("Size"), out sizeInByte);
                        totalMemoryInByteIncludedinArchive += sizeInByte;
                    }
                }
            }
            if (IncludeArchivedHistoricalData)
            {
                Component readFromSysArchivedCustomerCollection = _readFromSystemComponents.Components.Where(c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.Archive)).FirstOrDefault();
                if (readFromSysArchivedCustomerCollection != null)
                {
                    // The selected archive names come from a message reply, not from
                    // ArchivedHistoricalDataCollection. The reply must be a string array for this
                    // cast to succeed.
                    string[] archivedHistoricalDB = (string[])Messenger.Default.Notify(SharedMessageTypes.GetSelectedArchiveDatabases, null);
                    foreach (ComponentItem item in readFromSysArchivedCustomerCollection.ComponentItems)
                    {
                        // Names are compared exactly and case-sensitively with the default string
                        // comparer.
                        if (archivedHistoricalDB.Contains(item.GetAttributeValue("DatabaseName")))
                        {
                            Int64 sizeInByte;
                            Int64.TryParse(item.GetAttributeValue("Size"), out sizeInByte);

                            totalMemoryInByteIncludedinArchive += sizeInByte;
                        }
                    }
                }
            }
            // The total is returned boxed as object because messenger handlers return object, so
            // receivers must unbox it as Int64.
            return totalMemoryInByteIncludedinArchive;
        }

        /// <summary>
        /// Clears out the PW and confirm PW fields
        /// </summary>
        private void ClearPasswordFields()
        {
            // Setting these through the properties raises the PasswordsMatch and IsPasswordEmpty
            // notifications, so bindings and the OK check refresh.
            Password = string.Empty;
            PasswordVerification = string.Empty;
        }
    }
}
