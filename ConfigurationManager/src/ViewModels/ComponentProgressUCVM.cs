/*
 * Drives a progress view for a multi-component operation: it builds one ProgressBarItem per
 * component in _items, shows them through two filtered views (configuration components versus
 * database or file components) and updates them from messages received through Messenger. Status
 * callbacks go to StatusUpdate, which passes progress to ProgressUpdate and may open error or
 * warning dialogs; archive messages go to UpdateArchiveProgress; a component collection update
 * rebuilds the bars. The counters, CurrentOperation text and HasErrors flag feed CompletedMessage,
 * which picks its text from the cancellation status and Operation. The OK/Cancel command either
 * closes the dialog or cancels the shared CancellationTokenSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Controller;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// Both constructors subscribe the instance to Messenger, since the three-argument one chains
    /// to the default constructor.
    /// </summary>
    public class ComponentProgressUCVM : ViewModelBase
    {
        /// <summary>
        /// Held for the whole of ProgressUpdate so two status messages can't update the counters
        /// and bars at the same time.
        /// </summary>
        readonly object _lockObj = new object();
        private string _actionDesc = string.Empty;
        private bool _completed; // = false;

        /// <summary>
        /// Shared with the caller; it stays null when only the parameterless constructor is used,
        /// which OkCancelClick checks for.
        /// </summary>
        private CancellationTokenSource _cts; // = null;
        private string _componentType = string.Empty;
        private string _currentOperation = string.Empty;
        private int _currentItemCount; // = 0;
        private int _currentComponentCount; // = 0;

        /// <summary>
        /// Starts as the localized Cancel text; OkCancelClick compares it with the OK text to
        /// choose between closing and cancelling.
        /// </summary>
        private string _buttonText = ResXLocalization.GetString("TEXT_CANCEL");
        private ConfigurationManager.Controller.IConfigManagerUiController _configurationManagerController;

        private ICollectionView _configurationView;
        private ICollectionView _dataView;
        private ICommand _okCancelCommand;

        private ConfigurationManagerOperation _operation;
        private string _operationDesc = string.Empty;
        private string _systemName = string.Empty;
        private int _totalComponentTypesCount; // = 0;

        private int _totalItemsCount; // = 0;
        /// <summary>
        /// Backing list of bars; ProgressBarItems wraps it in a CollectionContainer and both
        /// filtered views are built over it.
        /// </summary>
        private AsyncObservableCollection<ProgressBarItem> _items = new AsyncObservableCollection<ProgressBarItem>();
        private CompositeCollection _progressBarItems = new CompositeCollection();
        private string _itemName = string.Empty;
        private bool _hasErrors;
        private bool _hasWarnings;

        /// <summary>
        /// Default contructor
        /// </summary>
        public ComponentProgressUCVM()
        {
            ///Unregister the previous registered callback with the messenger.
            Messenger.Default.UnRegister<StatusCallbackMessageBase>();
            // Each status callback is handled by StatusUpdate, whose return value is a
            // UserResponseMessage.
            Messenger.Default.Register<StatusCallbackMessageBase>(StatusUpdate);
            Messenger.Default.Register<UpdateArchiveProgressMessage>(UpdateArchiveProgress);
            // A ComponentCollectionUpdate notification rebuilds the bars from a new component
            // list.
            Messenger.Default.Register(SharedMessageTypes.ComponentCollectionUpdate, UpdateProgressEvents);

            _okCancelCommand = new RelayCommand(OkCancelClick);
            HasErrors = false;
            HasWarnings = false;
            Completed = false;
        }

        /// <summary>
        ///     Constructor for the View Model
        /// </summary>
        /// <param name="configurationManagerController">
        ///     The swim lane controller that will be used to generate all system info.
        /// </param>
        /// <param name="componentList"></param>
        /// <param name = "cts"></param>
        public ComponentProgressUCVM(IConfigManagerUiController configurationManagerController, ComponentCollection<Component> componentList, CancellationTokenSource cts)
            : this()
        {
            //// Filter out the Filter, the context menu, and Row Display options....for now.
            var filteredComponentList = GetFilteredComponents(componentList.Components, ComponentFilter.Progress);
            
            _configurationManagerController = configurationManagerController;

            _cts = cts;

            // The container exposes _items itself, so later additions and clears reach bindings on
            // ProgressBarItems without replacing the composite.
            ProgressBarItems.Add(new CollectionContainer { Collection = _items });

            // Runs before the views are created so they start with one bar per filtered component.
            CreateProgressEvents(filteredComponentList);

            // Set the Total Component counts here since we can filter out components (no longer showing the Filter and Row Display control
            TotalComponentTypesCount = componentList.Components.Count(item => item is UIComponent && (item as UIComponent).OperationType.HasFlag(OperationType.Configuration));

            // The default view is the one WPF shares for _items, so this filter applies wherever
            // _items is bound directly.
            _configurationView = CollectionViewSource.GetDefaultView(_items);

            // A separate view over the same list, so its filter doesn't overwrite the
            // configuration filter on the default view.
            _dataView = new CollectionViewSource {Source = _items}.View;

            _configurationView.Filter = ConfigurationViewFilter;
            _dataView.Filter = DataViewFilter;
            
        }

        public string ButtonText
        {
            get { return _buttonText; }
            set
            {
                _buttonText = value;
                NotifyPropertyChanged(() => ButtonText);
            }
        }

        /// <summary>
        /// Incremented by ProgressUpdate on each change of component type and forced to
        /// TotalComponentTypesCount on completion.
        /// </summary>
        public int CurrentComponentCount
        {
            get { return _currentComponentCount; }
            set
            {
                _currentComponentCount = value;
                NotifyPropertyChanged(() => CurrentComponentCount);
            }
        }

        public int CurrentItemCount
        {
            get { return _currentItemCount; }
            set
            {
                _currentItemCount = value;
                NotifyPropertyChanged(() => CurrentItemCount);
            }
        }

        public int TotalItemsCount
        {
            get { return _totalItemsCount; }
            set
            {
                _totalItemsCount = value;
                NotifyPropertyChanged(() => TotalItemsCount);
            }
        }

        public string ItemName
        {
            get { return _itemName; }
            set
            {
                _itemName = value;
                NotifyPropertyChanged(() => ItemName);
            }
        }

        public int TotalComponentTypesCount
        {
            get { return _totalComponentTypesCount; }
            set
            {
                _totalComponentTypesCount = value;
                NotifyPropertyChanged(() => TotalComponentTypesCount);
            }
        }

        public string ComponentType
        {
            get { return _componentType; }
            set
            {
                _componentType = value;
                NotifyPropertyChanged(() => ComponentType);
            }
        }

        public string ActionDesc
        {
            get { return _actionDesc; }
            set
            {
                _actionDesc = value;
                NotifyPropertyChanged(() => ActionDesc);
            }
        }

        public string SystemName
        {
            get { return _systemName; }
            set
            {
                _systemName = value;
                NotifyPropertyChanged(() => SystemName);
            }
        }

        public string OperationDesc
        {
            get { return _operationDesc; }
            set
            {
                _operationDesc = value;
                // Broadcasts the new text under the CaptionTextMessage key before the property's
                // own change notification.
                Messenger.Default.Notify("CaptionTextMessage", OperationDesc);
                NotifyPropertyChanged(() => OperationDesc);
            }
        }

        public CompositeCollection ProgressBarItems
        {
            get { return _progressBarItems; }
        }

        public bool HasErrors
        {
            get { return _hasErrors; }
            set
            {
                _hasErrors = value;
                NotifyPropertyChanged(() => HasErrors);
            }
        }

        public bool HasWarnings
        {
            get { return _hasWarnings; }
            set
            {
                _hasWarnings = value;
                NotifyPropertyChanged(() => HasWarnings);
            }
        }

        public ICollectionView ConfigurationItemsView
        {
            get { return _configurationView; }
        }

        public ICollectionView DataItemsView
        {
            get { return _dataView; }
        }

        public string CurrentOperation
        {
            get { return _currentOperation; }
            set
            {
                _currentOperation = value;
                NotifyPropertyChanged(() => CurrentOperation);
            }
        }

        public bool Completed
        {
            get { return _completed; }
            set
            {
                _completed = value;

                // On completion the component counter is forced to the total, so the view shows
                // e.g. 5 of 5 even if progress messages covered fewer types.
                if (value)
                {
                    CurrentComponentCount = TotalComponentTypesCount ;
                    CurrentOperation = ResXLocalization.GetString("TEXT_COMPLETED");
                }
                NotifyPropertyChanged(() => Completed);
                // CompletedMessage has no setter, so it is announced here for bindings to read the
                // final text.
                NotifyPropertyChanged(() => CompletedMessage);
            }
        }

        public string CompletedMessage
        {
            get
            {
                string message = string.Empty;
                // A Stopped or UserRequestStop status takes precedence over the operation result;
                // this reads _cts, which the three-argument constructor sets.
                if (_cts.Token.GetCancellationStatus() == CancellationStatus.Stopped || _cts.Token.GetCancellationStatus() == CancellationStatus.UserRequestStop)
                {
                    return ResXLocalization.GetString("OPERATION_STOPPED");
                }

                // Any Operation other than the three below leaves the message empty.
                switch (Operation)
                {                    
                    case ConfigurationManagerOperation.REFS:
                        message = HasErrors ? ResXLocalization.GetString("RFS_COMPLETE_WITH_ERRORS") : ResXLocalization.GetString("RFS_COMPLETE_NO_ERRORS");                      
                        break;
                    case ConfigurationManagerOperation.STAGE:
                        message = HasErrors ? ResXLocalization.GetString("STA_COMPLETE_WITH_ERRORS") : ResXLocalization.GetString("STA_COMPLETE_NO_ERRORS");                        
                        break;
                    case ConfigurationManagerOperation.RestoreRemoteSystem:
                        message = HasErrors ? ResXLocalization.GetString("WTS_COMPLETE_WITH_ERRORS") : ResXLocalization.GetString("WTS_COMPLETE_NO_ERRORS");                        
                        break;
                }

                return message;
            }
        }

        /// <summary>
        /// Gets or Sets the Configuratoion Manager Current Operation type
        /// </summary>
        public ConfigurationManagerOperation Operation
        {
            get { return _operation; }
            set
            {
                _operation = value;
                NotifyPropertyChanged(() => Operation);
            }
        }

        public ICommand OkCancelCommand
        {
            get { return _okCancelCommand; }
        }

        public void AddProgressBarItem(ProgressBarItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Only inserts at an existing position, 0 to Count - 1: with three bars, index 2 inserts
        /// before the last bar while index 3, a negative index or any index on an empty list leaves
        /// _items unchanged.
        /// </summary>
        public void Insert(int index, ProgressBarItem item)
        {
            if (index >= 0 && index <= _items.Count - 1)
            {
                _items.Insert(index, item);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private object StatusUpdate(object data)
        {
            // check the type of callback that has been passed
            // Possible types :
            //                   Progress (This means the reset/refresh process has moved on but no warnings or errors have been raised)
            //                   Warning  (This means the reset/refresh process has moved on but a warning has been raised)
            //                   Error    (This means the reset/refresh process has moved on but a error has been raised)
            //                   Done     (This means the reset/refresh process has successfully completed)
            var callbackMessage = data as StatusCallbackMessageBase;
            // Returned in every case, so Done, Progress, suppressed messages, unknown statuses and
            // non-status data all yield a response with default values.
            var userResponse = new UserResponseMessage();

            if (callbackMessage != null)
            {
                switch (callbackMessage.CallbackStutus)
                {                    
                    case CallbackStatus.Done:
                        DoneAction();
                        break;
                    case CallbackStatus.Progress:
                        ProgressUpdate(callbackMessage.StatusMessageObj);
                        break;
                    case CallbackStatus.Error:
                        // The dialog opens only when errors aren't suppressed, but HasErrors is
                        // set either way so CompletedMessage still reports errors.
                        if (!SuppressErrors())
                        {
                            var errorResponse = OpenErrorDialog(callbackMessage);
                            userResponse.CallbackStutus = CallbackStatus.Error;
                            // The dialog result is cast to ErrorResponse and carried back in the
                            // response.
                            userResponse.ErrorResponse = (ErrorResponse)errorResponse;
                        }
                        HasErrors = true;
                        break;
                    case CallbackStatus.Warning:
                        // Same pattern as errors: HasWarnings is set whether or not the dialog is
                        // shown.
                        if (!SuppressWarnings())
                        {
                            var warningResponse = OpenWarningDialog(callbackMessage);
                            userResponse.CallbackStutus = CallbackStatus.Warning;
                            userResponse.ErrorResponse = (ErrorResponse)warningResponse;
                        }
                        HasWarnings = true;
                        break;
                    default:
                        break;
                }
            }
            return userResponse;
        }

        /// <summary>
        /// Should the UI suppress errors and none bubble up to the user when they occur.
        /// 
        /// This method reads the config for the setting SuppressErrorsOnComponentProgressDialog - if this exists and is set
        /// to true then any errors that occur on the progress window will be suppressed
        /// </summary>
        private bool SuppressErrors()
        {
            bool result;
            // A missing key gives null, which TryParse rejects, leaving result false; only a value
            // that parses as true, such as "true" or "True", turns suppression on.
            bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["SuppressErrorsOnComponentProgressDialog"], out result);
            return result;
        }

        /// <summary>
        /// Should the UI suppress warnings and none bubble up to the user when they occur.
        /// 
        /// This method reads the config for the setting SuppressWarningsOnComponentProgressDialog - if this exists and is set
        /// to true then any warnings that occur on the progress window will be suppressed
        /// </summary>
        private bool SuppressWarnings()
        {
            bool result;
            // Same parsing rule as SuppressErrors, applied to the warnings setting.
            bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["SuppressWarningsOnComponentProgressDialog"], out result);
            return result;
        }

        /// <summary>
        /// Applies one Progress callback: updates the status line, counts a new component type,
        /// then updates the matching bar's counts and completion state.
        /// </summary>
        private void ProgressUpdate(StatusCallbackMessageBase.StatusMessage message)
        {
            lock (_lockObj)
            {
                // ComponentType "Users", Action "Refreshing" and no ItemName give "Users:
                // Refreshing"; with ItemName "admin" it gives "Users: Refreshing admin".
                CurrentOperation = string.IsNullOrEmpty(message.ItemName)
                                       ? string.Format("{0}: {1}", message.ComponentType, message.Action)
                                       : string.Format("{0}: {1} {2}", message.ComponentType, message.Action, message.ItemName);

                //Filter out the component types from the list if a filter exists in Messenger class.
                if ((Messenger.ComponentTypeItemFilter.Any()) && !(Messenger.ComponentTypeItemFilter.Contains(message.ComponentType)))
                {
                    // CurrentOperation has already changed above, so filtered-out types still show
                    // in the status line but touch no counter or bar.
                    return;
                }
                
                // Counts a type change ignoring case; ComponentType starts empty, so the first
                // message raises the count to 1, and further messages for the same type add
                // nothing.
                if (!ComponentType.Equals(message.ComponentType, StringComparison.OrdinalIgnoreCase))
                {
                    CurrentComponentCount++;
                }
                
                /// Assign the component type after evaluating the CurrentComponentCount
                ComponentType = message.ComponentType; 
                
                // Bars are matched by exact, case-sensitive name, unlike the type comparison
                // above; a type with no bar stops here after the counters have changed.
                var currentItem = _items.FirstOrDefault(x => x.Name.Equals(message.ComponentType));
                
                
                if (currentItem == null) return;

                

                // Reset on every message so a bar that was completed earlier shows progress again
                // until a later Done or Failed message.
                currentItem.IsCompleted = false;

                if (!currentItem.View)
                {
                    currentItem.View = true;
                }

                // Messages without a total keep the bar's previous counts.
                if (message.TotalItems > 0)
                {
                    currentItem.CurrentCount = message.CurrentItemCount;
                    currentItem.TotalItems = message.TotalItems;
                }
                
                if (message.JobState == JobState.Done)
                {
                    currentItem.IsCompleted = true;
                }

                // A failure completes the bar and marks both it and this view model as having
                // errors.
                if (message.JobState == JobState.Failed)
                {
                    currentItem.IsCompleted = true;
                    currentItem.HasErrors = true;

                    this.HasErrors = true;
                }
            }
        }

        /// <summary>
        /// Handles archive progress: sets the status text according to the running task's name and
        /// updates the bar whose name matches the message's Type.
        /// </summary>
        private object UpdateArchiveProgress(object data)
        {
            var message = data as UpdateArchiveProgressMessage;
            if (message != null)
            {
                ActionDesc = message.Action;
                // The text depends on the task registered as CurrentOperation in TaskMonitor;
                // other task names leave CurrentOperation as it was.
                if (TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName == ConfigurationManagerOperation.STAGE.ToString())
                {
                    CurrentOperation = string.Format("{0}... {1} {2} of {3} [{4} {5}], {6} {7} {8}", ResXLocalization.GetString("TEXT_ARCHIVING"), ResXLocalization.GetString("AddingFileToArchive"), message.RunningEntryCount.ToString("N0"), message.TotalEntryCount.ToString("N0"), BytesToMB(message.TotalSizeCount).ToString("N"), "MB", ResXLocalization.GetString("Compressing"), BytesToMB(message.RunningSizeCount).ToString("N"), "MB");
                }
                else if (TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName == ConfigurationManagerOperation.RestoreRemoteSystem.ToString())
                {
                    CurrentOperation = string.Format(ResXLocalization.GetString("ExtractingFileFromArchive"), message.RunningEntryCount.ToString("N0"), message.TotalEntryCount.ToString("N0"));
                }

                // Case-sensitive name match; a message for a type without a bar only changes the
                // text above.
                var item = _items.Where(x => x.Name.Equals(message.Type)).FirstOrDefault();

                if (item != null)
                {
                    if (!item.View)
                    {
                        item.View = true;
                    }

                    if (message.State == ZipProgress.ByIndividualBytes)
                    {
                        // Byte progress becomes a percentage over a fixed total of 100, e.g. 512
                        // of 2048 bytes gives 51200 / 2048 = 25.
                        item.CurrentCount = (int)((message.RunningSizeCount * 100) / (message.TotalSizeCount));
                        item.TotalItems = 100;
                    }
                    else if (message.State == ZipProgress.ByIndividualFiles)
                    {
                        // File progress keeps raw entry counts, and ProgressBarItem derives the
                        // percentage from them.
                        item.CurrentCount = message.RunningEntryCount;
                        item.TotalItems = message.TotalEntryCount;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the bars for a new component list; data of any other type is ignored.
        /// </summary>
        private object UpdateProgressEvents(object data)
        {
            if (!(data is ComponentCollection<Component>))
                return null;

            var componentList = (ComponentCollection<Component>)data;
            var filteredList = GetFilteredComponents(componentList.Components, ComponentFilter.Progress);
            
            CreateProgressEvents(filteredList);
            
            // Fresh views are built over the refilled list with the same filters as in the
            // constructor.
            _configurationView = CollectionViewSource.GetDefaultView(_items);
            
            _dataView = new CollectionViewSource { Source = _items }.View;

            _configurationView.Filter = ConfigurationViewFilter;
            _dataView.Filter = DataViewFilter;
            
            return null;
        }

        private double BytesToKB(long bytes)
        {
            // The division is on long and drops the remainder before conversion, so 1536 bytes
            // gives 1.0.
            return bytes / 1024;
        }

        private double BytesToMB(long bytes)
        {
            // The KB value is already whole and this division is in double: 1,572,864 bytes gives
            // 1536 KB and 1.5 MB, while 1,000,000 bytes gives 976 KB and 0.953125 MB.
            return BytesToKB(bytes) / 1024;
        }

        private void CreateProgressEvents(IList<Component> componentList)
        {
            // Clearing first makes each call replace the bars rather than append to them.
            _items.Clear();

            foreach (Component info in componentList)
            {
                // Every bar starts visible at 0 of 0; components that aren't UIComponent keep the
                // default ItemType.
                var item = new ProgressBarItem { Name = info.Type, TotalItems = 0, CurrentCount = 0 };

                if (info is UIComponent)
                {
                    item.ItemType = (info as UIComponent).OperationType;
                }

                _items.Add(item);
            }
        }

        private void OkCancelClick(object obj)
        {
            // The button acts as OK or Cancel depending on its current text.
            if (ButtonText.Equals(ResXLocalization.GetString("TEXT_OK")))
            {
                Messenger.Default.Notify(new CloseDialogMessage() { Result = true, Sender = this });
            }
            else
            {
                // With throwOnFirstException set, an exception from a registered cancellation
                // callback propagates out of Cancel at once and the remaining callbacks are not
                // run.
                if (_cts != null) 
                    _cts.Cancel(throwOnFirstException:true);
            }
        }

        /// <summary>
        ///     Will return true for any components to show in the Data Group
        /// </summary>
        /// <param name="obj"></param>
        private bool DataViewFilter(object obj)
        {
            var item = obj as ProgressBarItem;

            // Items whose ItemType carries every flag of Both are excluded here and in
            // ConfigurationViewFilter, so they appear in neither view.
            return item != null && (!item.ItemType.HasFlag(OperationType.Both) && (item.ItemType.HasFlag(OperationType.Database) || item.ItemType.HasFlag(OperationType.File)));
        }

        /// <summary>
        ///     Will return true for any components to show in the Configuration Group
        /// </summary>
        /// <param name="obj"></param>
        private bool ConfigurationViewFilter(object obj)
        {
            var item = obj as ProgressBarItem;

            // The complement of DataViewFilter among the remaining items, so every item without
            // the Both flags lands in exactly one of the two views.
            return item != null && (!item.ItemType.HasFlag(OperationType.Both)&& (!item.ItemType.HasFlag(OperationType.Database) && !item.ItemType.HasFlag(OperationType.File)));
        }
    }
    
    /// <summary>
    /// One bar's state; CurrentPercentage is derived from the counts and the completion flag.
    /// </summary>
    public class ProgressBarItem : ObservableObject
    {
        private string _name = string.Empty;
        /// <summary>
        /// Bars start visible, and the progress handlers set View to true whenever a bar gets
        /// progress.
        /// </summary>
        private bool _view = true;
        private int _totalItems;
        private int _currentCount;
        private int _currentPercentage;
        private bool _isCompleted;
        private bool _hasErrors;
        /// <summary>
        /// Decides which filtered view shows the bar; unlike the other properties it raises no
        /// change notification.
        /// </summary>
        public OperationType ItemType { get; set; }
        
        public bool View
        {
            get { return _view; }
            set
            {
                _view = value;
                NotifyPropertyChanged(() => View);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged(() => Name);
            }
        }

        public int TotalItems
        {
            get { return _totalItems; }
            set
            {
                _totalItems = value;
                // Raises no CurrentPercentage notification; the percentage is re-read when
                // CurrentCount or IsCompleted changes.
                NotifyPropertyChanged(() => TotalItems);
            }
        }

        public int CurrentCount
        {
            get { return _currentCount; }
            set
            {
                _currentCount = value;
                NotifyPropertyChanged(() => CurrentCount);
                // The percentage depends on this count, so bindings are told to re-read it as
                // well.
                NotifyPropertyChanged(() => CurrentPercentage);
            }
        }

        public int CurrentPercentage
        {
            get
            {
                // Completion forces 100 regardless of the counts.
                if (_isCompleted)
                {
                    _currentPercentage = 100;
                }
                else if (_totalItems > 0) 
                {
                    // Integer division truncates: 3 of 8 gives 300 / 8 = 37, and the result is
                    // stored in the field.
                    _currentPercentage = (100 * _currentCount) / _totalItems;
                }
                // When not completed and with no total, this returns whatever was last computed or
                // set, starting at 0.
                return _currentPercentage;
            }
            set
            {
                _currentPercentage = value;
                NotifyPropertyChanged(() => CurrentPercentage);
            }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set
            {
                _isCompleted = value;
                NotifyPropertyChanged(() => IsCompleted);
                // Completion changes the percentage, so its binding is refreshed too.
                NotifyPropertyChanged(() => CurrentPercentage);
            }
        }

        public bool HasErrors
        {
            get { return _hasErrors; }
            set
            {
                _hasErrors = value;
                NotifyPropertyChanged(() => HasErrors);
            }
        }
    }
}
