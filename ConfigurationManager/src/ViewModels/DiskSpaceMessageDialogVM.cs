/*
 * Builds the dialog shown when a disk space check reaches a threshold. The constructor takes a
 * DiskSpaceMessage, keeps its status, creates the Cancel and Continue relay commands and logs the
 * shortage right away. The two text properties pick localized strings by status and insert the
 * threshold size as formatted by SizeDisplayConverter. Cancel and Continue each write a log entry
 * and publish a CloseDialogMessage with this instance as Sender and Result false or true.
 */
using System;
using System.Text;
using ConfigurationManager.UIBase;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Messages;
using ConfigurationManager.Framework.SharedTypes.Classes;
using System.Windows.Input;
using ConfigurationManager.Localization;
using ConfigurationManager.Converters;
using System.Globalization;

namespace  ConfigurationManager.ViewModels
{
  /// <summary>
  /// DiskSpaceMessageViewModel view model
  /// </summary>
  public class DiskSpaceMessageDialogVM: ViewModelBase
  {
    #region Members

    private DiskSpaceStatus _diskSpaceStatus;
    private DiskSpaceMessage _diskSpaceMessage;
    private ICommand _cancelCommand;
    private ICommand _continueCommand;
    /// <summary>
    /// Category passed with every log entry written by this view model, so all its entries group
    /// under one label.
    /// </summary>
    private const string DiskSpaceManagement = "Disk Space Management";
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="diskSpaceMessage">Disk space message</param>
    public DiskSpaceMessageDialogVM(DiskSpaceMessage diskSpaceMessage)
    {
      _diskSpaceMessage = diskSpaceMessage;
      // The status is copied into its own field, so the DiskSpaceStatus setter can change it later
      // without touching the message. A null diskSpaceMessage throws a NullReferenceException
      // here.
      _diskSpaceStatus = diskSpaceMessage.DiskSpaceCheckStatus;

      _cancelCommand = new RelayCommand(Cancel);
      _continueCommand = new RelayCommand(Continue);
      // Must stay after both fields are set, because LogMessage reads the status, the drive list
      // and InsufficientSpaceMessage; running it here logs the shortage once, before any button is
      // pressed.
      LogMessage();
    }
    /// <summary>
    /// Disk space insufficieny message
    /// </summary>
    public string InsufficientSpaceMessage
    {
      get
      {
        // The converter turns the threshold byte count into display text with the current culture;
        // the localized string supplies the sentence around it.
        SizeDisplayConverter converter = new SizeDisplayConverter();
        // Blocking is tested before warning, and any other status falls through to an empty
        // string.
        if (DiskSpaceStatus == DiskSpaceStatus.BlockingThresholdReached)
        {
          return string.Format(ResXLocalization.GetString("DSM_BLOCKING_THRESHOLD_MET"),
                               converter.Convert(DiskSpaceMessage.BlockingThreshold, typeof(long), null,
                                                 CultureInfo.CurrentCulture));
        }

        if (DiskSpaceStatus == DiskSpaceStatus.WarningThresholdReached)
        {
          return string.Format(ResXLocalization.GetString("DSM_WARNING_THRESHOLD_MET"),
                               converter.Convert(DiskSpaceMessage.WarningThreshold, typeof(long), null,
                                                 CultureInfo.CurrentCulture));
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Disk space insufficieny message action
    /// </summary>
    public string InsufficientSpaceActionMessage
    {
      get
      {

        // Same status order as InsufficientSpaceMessage, so the action text always matches the
        // message text; other statuses give an empty string.
        if (DiskSpaceStatus == DiskSpaceStatus.BlockingThresholdReached)
        {
          return ResXLocalization.GetString("DSM_BLOCKING_THRESHOLD_ACTION");
        }
        if (DiskSpaceStatus == DiskSpaceStatus.WarningThresholdReached)
        {
          return ResXLocalization.GetString("DSM_WARNING_THRESHOLD_ACTION");
        }
        return string.Empty;
      }      
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// Disk space status
    /// </summary>
    public DiskSpaceStatus DiskSpaceStatus
    {
      get { return _diskSpaceStatus; }
      set
      {
        _diskSpaceStatus = value;
        NotifyPropertyChanged(() => DiskSpaceStatus);
      }

    }

    /// <summary>
    /// Disk space message
    /// </summary>
    public DiskSpaceMessage DiskSpaceMessage
    {
      get { return _diskSpaceMessage; }
      set
      {
        _diskSpaceMessage = value;
        NotifyPropertyChanged(() => DiskSpaceMessage);
      }

    }
    /// <summary>
    /// Cancel command
    /// </summary>
    public ICommand CancelCommand
    {
      get
      {
        return _cancelCommand;
      }
    }
    /// <summary>
    /// Continue Command
    /// </summary>
    public ICommand ContinueCommand
    {
      get
      {
        return _continueCommand;
      }
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Called when cancel button is clicked
    /// </summary>
    /// <param name="data">parameter</param>
    private void Cancel(object data)
    {
      LogError("Operation is cancelled", DiskSpaceManagement);
      // Result false tells whoever receives this message that the user chose not to go on.
      Messenger.Default.Notify(new CloseDialogMessage{Result = false, Sender = this});
    }
    /// <summary>
    /// Called when continue button is clicked
    /// </summary>
    /// <param name="data">parameter</param>
    private void Continue(object data)
    {
      LogInformation("Operation is continued", DiskSpaceManagement);
      // Result true marks the user's choice to go on despite the low space.
      Messenger.Default.Notify<CloseDialogMessage>(new CloseDialogMessage { Result = true, Sender = this });
    }
    /// <summary>
    /// Check whether cancel button should be enabled
    /// </summary>
    /// <param name="data">state</param>
    /// <returns>True if process can be cancelled, false otherwise</returns>
    private bool CanCancel(object data)
    {
      return true;
    }
    /// <summary>
    /// Log the message
    /// </summary>
    private void LogMessage()
    {
      // A blocking status writes the summary and one line per drive as errors, a warning status
      // writes them as warnings, and any other status logs nothing. For example, with two drives
      // in DriveSpaceInfos a blocking status gives three error entries: the summary, then one
      // entry per drive with its resulting free space.
      if(_diskSpaceStatus == DiskSpaceStatus.BlockingThresholdReached)
      {
        LogError(InsufficientSpaceMessage, DiskSpaceManagement);
        foreach (DriveSpaceInfo drive in _diskSpaceMessage.DriveSpaceInfos)
        {
          string message = string.Format("Resulting free space on {0} is {1}",
                                         drive.DriveName, new SizeDisplayConverter().Convert(drive.ResultingFreeDiskSpace, typeof (long), null, CultureInfo.CurrentCulture));
          LogError(message, DiskSpaceManagement);                                         
        }
      }else if(_diskSpaceStatus == DiskSpaceStatus.WarningThresholdReached)
      {
        LogWarning(InsufficientSpaceMessage, DiskSpaceManagement);
        foreach (DriveSpaceInfo drive in _diskSpaceMessage.DriveSpaceInfos)
        {
          string message = string.Format("Resulting free space on {0} is {1}",
                                         drive.DriveName, new SizeDisplayConverter().Convert(drive.ResultingFreeDiskSpace, typeof(long), null, CultureInfo.CurrentCulture));
          LogWarning(message, DiskSpaceManagement);
        }
      }
    }
    #endregion      
  }
}
