/*
 * Base class for the application's view models, providing dialog helpers, logging helpers, archive
 * progress forwarding and component filtering. Each dialog helper runs on the application
 * dispatcher with a blocking Invoke, resolves a dialog from DialogService for a view model, and
 * shows it modally over the main window, returning the user's answer to the calling thread. The
 * error and warning dialogs read the current operation name from the TaskMonitor entry that
 * updateCurrentOperation writes, so that method must have run first. The login dialog is kept in a
 * field so that CloseDialog and DoneAction can later close it with a result. The prerequisite
 * check can clear the PreRequisitesMet flag, which subclasses read through protected properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.ViewModels;

namespace ConfigurationManager.UIBase
{
    public class ViewModelBase : ObservableObject
    {
        #region private data members
        /// <summary>
        /// Holds the login dialog opened by OpenLoginDialog; CloseDialog acts on this same
        /// instance, so opening another login dialog replaces the one that will be closed.
        /// </summary>
        private IDialogWindow _dialog;
        private string _jobsType = string.Empty;
        private bool _systemFound = true;
        /// <summary>
        /// Starts true and is only ever set to false by the prerequisite check in this class;
        /// nothing here sets it back to true.
        /// </summary>
        private bool _preRequisitesMet = true;
        #endregion

        #region public and internal data members
        public ViewModelBase()
        {
            // Repeats the field initializer, so SystemFound is true for every new instance.
            this._systemFound = true;
        }
        #endregion

        #region properties
        protected string JobsType
        {
            get
            {
                return _jobsType;
            }

            set
            {
                _jobsType = value;
            }
        }

        /// <summary>
        /// Static, so every view model reads and writes one shared archive path rather than a path
        /// of its own.
        /// </summary>
        protected static string ArchivePath
        {
            get
            {
                return _archivePath;
            }

            set
            {
                _archivePath = value;
            }
        }

        private static string _archivePath = string.Empty;

        protected bool SystemFound
        {
            get
            {
                return _systemFound;
            }

            set
            {
                _systemFound = value;
            }
        }

        protected bool PreRequisitesMet
        {
            get
            {
                return _preRequisitesMet;
            }

            set
            {
                _preRequisitesMet = value;
            }
        }

        protected IDialogWindow Dialog
        {
            get
            {
                return _dialog;
            }

            set
            {
                _dialog = value;
            }
        }
        #endregion

        #region public and internal functions
        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
        public virtual bool IsValid()
        {
            // Base answer accepts every instance; subclasses override this to add their own
            // checks.
            return true;
        }

        #endregion

        #region protected functions

        protected void showMessageDialog(string message)
        {
            // Invoke is synchronous, so a caller on a worker thread blocks until the user closes
            // the modal message box.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
{
    DialogService.Resolve(DialogType.GeneralMessageDialog, new GeneralMessageBoxVM(message)).ShowDialog(DialogService.GetMainWindow());
}));
        }


        protected void showMessageDialog(string message, string title)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                DialogService.Resolve(DialogType.GeneralMessageDialog, new GeneralMessageBoxVM(message, title)).ShowDialog(DialogService.GetMainWindow());
            }));
        }
        protected void showMessageDialog(string[] message, string title)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                DialogService.Resolve(DialogType.GeneralMessageDialog, new GeneralMessageBoxVM(message, title)).ShowDialog(DialogService.GetMainWindow());
            }));
        }
        protected bool? OpenLoginDialog(IConfigurationManager product)
        {
            // Dispatcher.Invoke returns object, so the dialog's nullable result is boxed and then
            // cast back to bool? here.
            return (bool?)Application.Current.Dispatcher.Invoke(new Func<bool?>(() =>
                {                    
                    // The resolved dialog is stored before it is shown, so CloseDialog can reach
                    // it while it is still open.
                    _dialog = DialogService.Resolve(DialogType.LoginDialog, new LoginDialogVM(product));
                    return _dialog.ShowDialog(DialogService.GetMainWindow());
                }));

        }

        protected bool? OpenPromptDialog(PromptDialogVM pdvm)
        {

            // Only a true result means the user confirmed; false or null both come back unchanged
            // for the caller to interpret.
            return (bool?)Application.Current.Dispatcher.Invoke(new Func<bool?>(() => DialogService.Resolve(DialogType.PromptDialog, pdvm).ShowDialog(DialogService.GetMainWindow())));
        }

        protected object OpenErrorDialog(StatusCallbackMessageBase message)
        {
            // Returns whatever ErrorResponce the dialog's view model holds after the modal dialog
            // closes, boxed as object.
            return Application.Current.Dispatcher.Invoke(new Func<object>(() => 
                                                           {
                                                               ErrorDialogVM viewmodel = new ErrorDialogVM();

                                                               viewmodel.ErrorMessage = message.ErrorStatusMessageObj.Log.Message;
                                                               // With an item name the label reads "ItemName -
                                                               // ComponentType", for example "Server1 - Database";
                                                               // with an empty or null name it falls back to the
                                                               // component type alone.
                                                               viewmodel.ItemNameAndType = !string.IsNullOrEmpty(message.ErrorStatusMessageObj.Log.ItemName) ? message.ErrorStatusMessageObj.Log.ItemName + " - " + message.ErrorStatusMessageObj.Log.ComponentType : message.ErrorStatusMessageObj.Log.ComponentType;
                                                               viewmodel.ComponentType = message.ErrorStatusMessageObj.Log.ComponentType;
                                                               viewmodel.MsgToUser = message.ErrorStatusMessageObj.MsgToUser;
                                                               viewmodel.SkipMessage = message.ErrorStatusMessageObj.SkipMessage;
                                                               viewmodel.CanUserContinue = message.ErrorStatusMessageObj.CanUserContinue;
                                                               // The stored task name is the text of a
                                                               // ConfigurationManagerOperation value, so Enum.Parse
                                                               // turns it back into that value; a name that is not
                                                               // a member makes Enum.Parse throw.
                                                               viewmodel.CaptionText = getTextForOperation((ConfigurationManagerOperation)Enum.Parse(typeof(ConfigurationManagerOperation), TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName));
                                                               // Caption and Operation are given the same localized
                                                               // operation text.
                                                               viewmodel.Operation = getTextForOperation((ConfigurationManagerOperation)Enum.Parse(typeof(ConfigurationManagerOperation), TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName));


                                                               DialogService.Resolve(DialogType.ErrorDialog, viewmodel).ShowDialog(DialogService.GetMainWindow());

                                                               return viewmodel.ErrorResponce;
                                                           }));
        }

        protected object OpenWarningDialog(StatusCallbackMessageBase message)
        {
            return Application.Current.Dispatcher.Invoke(new Func<object>(() =>
                                                           {
                WarningDialogVM viewmodel = new WarningDialogVM();

                // Uses the message written for the user when one exists, otherwise a generic
                // localized warning text, and puts the raw log message in the detailed field.
                viewmodel.WarningMessage = !string.IsNullOrEmpty(message.ErrorStatusMessageObj.MsgToUser) ? message.ErrorStatusMessageObj.MsgToUser : ResXLocalization.GetString("TEXT_WARNING_MESSAGE");
                viewmodel.DetailedWarningMessage = message.ErrorStatusMessageObj.Log.Message;
                viewmodel.ItemNameAndType = !string.IsNullOrEmpty(message.ErrorStatusMessageObj.Log.ItemName) ? message.ErrorStatusMessageObj.Log.ItemName + " - " + message.ErrorStatusMessageObj.Log.ComponentType : message.ErrorStatusMessageObj.Log.ComponentType;
                viewmodel.ComponentType = message.ErrorStatusMessageObj.Log.ComponentType;
                viewmodel.CaptionText = getTextForOperation((ConfigurationManagerOperation)Enum.Parse(typeof(ConfigurationManagerOperation), TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName));
                viewmodel.Operation = getTextForOperation((ConfigurationManagerOperation)Enum.Parse(typeof(ConfigurationManagerOperation), TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName));

                DialogService.Resolve(DialogType.WarningDialog, viewmodel).ShowDialog(DialogService.GetMainWindow());

                // The returned object is the warning view model's UserResponce as set by the
                // dialog once it closes.
                return viewmodel.UserResponce;
                                                           }));


        }

        /// <summary>
        /// Unlike the other overload, this one shows a plain message box and decides the response
        /// from the flag alone: false yields Retry after showing the prerequisites text, and true
        /// yields Skip without showing anything.
        /// </summary>
        protected object OpenErrorDialog(bool systemFound)
        {
            if (systemFound == false)
            {
                showMessageDialog(ResXLocalization.GetString("TEXT_PREREQUISITES_NOT_MET"), ResXLocalization.GetString("TEXT_ERROR"));
                return ErrorResponse.Retry;
            }

            return ErrorResponse.Skip;
        }

        protected void LogException(Exception exception, string componentType)
        {
            // Builds one error entry whose message is exception.ToString(), which includes the
            // type, message and stack trace, and passes it to the shared logger.
            Log logEntry = new Log();
            logEntry.ComponentType = componentType;
            logEntry.DateTime = DateTime.Now;
            logEntry.LogType = LogType.Error;
            logEntry.Message = exception.ToString();
            logEntry.Module = Module.CMUserInterface;
            logEntry.Severity = LogSeverity.Error;
            Logger.Instance.Write(logEntry);
        }

        /// <summary>
        /// Logs the information.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="componentType">Type of the component.</param>
        protected void LogInformation(string message, string componentType)
        {
            Log logEntry = new Log();
            logEntry.ComponentType = componentType;
            logEntry.DateTime = DateTime.Now;
            logEntry.LogType = LogType.Info;
            logEntry.Message = message;
            logEntry.Module = Module.CMUserInterface;
            logEntry.Severity = LogSeverity.Info;
            Logger.Instance.Write(logEntry);
        }

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="componentType">Type of the component.</param>
        protected void LogError(string message, string componentType)
        {
            // Same shape as LogInformation, but the entry's LogType is Error while its Severity is
            // Info.
            Log logEntry = new Log();
            logEntry.ComponentType = componentType;
            logEntry.DateTime = DateTime.Now;
            logEntry.LogType = LogType.Error;
            logEntry.Message = message;
            logEntry.Module = Module.CMUserInterface;
            logEntry.Severity = LogSeverity.Info;
            Logger.Instance.Write(logEntry);
        }

        /// <summary>
        /// Logs the warning.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="componentType">Type of the component.</param>
        protected void LogWarning(string message, string componentType)
        {
            // Entry's LogType is Warning and its Severity is Info.
            Log logEntry = new Log();
            logEntry.ComponentType = componentType;
            logEntry.DateTime = DateTime.Now;
            logEntry.LogType = LogType.Warning;
            logEntry.Message = message;
            logEntry.Module = Module.CMUserInterface;
            logEntry.Severity = LogSeverity.Info;
            Logger.Instance.Write(logEntry);
        }

        /// <summary>
        /// Copies fields from a dynamic object into a progress message; member names are resolved
        /// at run time, so an argument without one of these members throws a binder exception when
        /// this runs.
        /// </summary>
        protected object updateArchiveProgress(dynamic data)
        {
            ConfigurationManager.Messages.UpdateArchiveProgressMessage msg = new ConfigurationManager.Messages.UpdateArchiveProgressMessage()
            {   
                Action= data.ActionDesc,
                RunningEntryCount = data.RunningEntryCount,
                TotalEntryCount = data.TotalEntryCount,
               RunningSizeCount = data.RunningSizeCount,
                TotalSizeCount = data.TotalSizeCount,
                State=data.State,
                FilePath=data.FilePath,
                Type=data.Type
            };

            // Broadcasts through the default Messenger so that any subscriber to
            // UpdateArchiveProgressMessage receives the update.
            Messenger.Default.Notify<ConfigurationManager.Messages.UpdateArchiveProgressMessage>(msg);

            // Always returns null; the object return type carries no result.
            return null;
        }

       
        /// <summary>
        /// Maps the four operations handled in the switch to localized display names; any other
        /// value falls through to an empty string.
        /// </summary>
        protected string getTextForOperation(ConfigurationManagerOperation operation)
        {
            switch (operation)
            {
                case ConfigurationManagerOperation.Load:
                    return ResXLocalization.GetString("MAIN_OP_LOAD");

                case ConfigurationManagerOperation.Save:
                    return ResXLocalization.GetString("MAIN_OP_SAVE");

                case ConfigurationManagerOperation.ReadFromTarget:
                    return ResXLocalization.GetString("MAIN_OP_READ_FROM_SYSTEM");

                case ConfigurationManagerOperation.WriteToTarget:
                    return ResXLocalization.GetString("MAIN_OP_WRITE_TO_SYSTEM");
            }
            return string.Empty;
        }

        /// <summary>
        /// Same four-way mapping as getTextForOperation, but to short action verbs; unmatched
        /// values give an empty string.
        /// </summary>
        protected string getActionTextForOperation(ConfigurationManagerOperation operation)
        {
            switch (operation)
            {
                case ConfigurationManagerOperation.Load:
                    return ResXLocalization.GetString("TEXT_LOAD");

                case ConfigurationManagerOperation.Save:
                    return ResXLocalization.GetString("TEXT_SAVE");

                case ConfigurationManagerOperation.ReadFromTarget:
                    return ResXLocalization.GetString("TEXT_READ");

                case ConfigurationManagerOperation.WriteToTarget:
                    return ResXLocalization.GetString("TEXT_WRITE");
            }
            return string.Empty;
        }
        #region

        protected void DoneAction()
        {
            // Closes the stored dialog with true as its result.
            CloseDialog(true);
        }

        protected virtual void CloseDialog(object expectedResult)
        {

            // Does nothing when no dialog has been stored yet.
            if (_dialog != null)
            {
                // Marshals onto the dialog's own dispatcher, since its result and close calls must
                // run on the thread that owns it.
                _dialog.Dispatcher.Invoke(new System.Action(() =>
                {
                    // Result is set and the dialog closed only when Activate returns true;
                    // otherwise the dialog is left as it is.
                    if (_dialog.Activate())
                    {
                        bool result;
                        // The argument is turned into a bool through its string form: true or
                        // "False" parse as usual, while something like 1 gives "1", which does not
                        // parse, so the result becomes true.
                        if (!bool.TryParse(expectedResult.ToString(), out result))
                        {
                            result = true;
                        }

                        _dialog.DialogResult = result;
                        _dialog.Close();
                    }
                }));
            }
        }

        protected string GetFileExtensionIncluded(string fileNameWithFullPath, string extension)
        {
            //Append the extension if the file name doesn't have it
            string fileNameWithFullPathAndExtension = fileNameWithFullPath;
            // Adds the extension only when the path neither ends with the given text nor has it as
            // its extension; for example "C:\data\config" with "xml" becomes "C:\data\config.xml",
            // while "C:\data\config.xml" is returned unchanged.
            if (!fileNameWithFullPath.EndsWith(extension) && !System.IO.Path.GetExtension(fileNameWithFullPath).Equals(extension))
            {
                // The dot is added here, so the extension is expected without a leading dot.
                fileNameWithFullPathAndExtension = string.Format("{0}.{1}", fileNameWithFullPath, extension);
            }

            return fileNameWithFullPathAndExtension;
        }

        /// <summary>
        /// Byte to respective KB MB GB converter.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="localize">if set to <c>true</c> [localize].</param>
        /// <returns></returns>
        protected string byteToRespectiveKBMBGBConverter(double size, bool localize)
        {
            string[] sizes = { "bytes", "KB", "MB", "GB" };
            int order = 0;
            // Divides by 1024 until the value is under 1024 or the largest unit is reached; 1536
            // gives order 1 and 1.5, formatted as "1.500 KB", while larger sizes stop at GB, so 5
            // TB shows as "5120.000 GB".
            while (size >= 1024 && order + 1 < sizes.Length)
            {
                order++;
                size /= 1024;
            }

            // Always three decimals; localize picks the current culture's number format (such as a
            // comma separator) instead of the invariant one.
            return String.Format("{0} {1}", size.ToString("F3", localize ? System.Globalization.CultureInfo.CurrentCulture : System.Globalization.CultureInfo.InvariantCulture), sizes[order]);
        }

        /// <summary>
        /// Writes the operation name under the "CurrentOperation" key, updating the existing entry
        /// or adding a new one; the error and warning dialogs parse this name back into the enum.
        /// </summary>
        protected static void updateCurrentOperation(ConfigurationManagerOperation operation)
        {
            if (TaskMonitor.Instance.Tasks.ContainsKey("CurrentOperation"))
            {
                // An existing entry keeps its original TimeAdded; only the task name changes.
                TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName = operation.ToString();
            }
            else
            {
                TaskMonitor.Instance.Tasks.Add("CurrentOperation", new TaskMonitorItem() { DisplayName = "CurrentOperation", TaskName = operation.ToString(), TimeAdded = DateTime.Now });
            }
        }
        #region  PreReqErrors&Warnings

        /// <summary>
        /// Returns null whether or not a dialog is shown; it has no effect when obj is not a
        /// prerequisite message or has no entries.
        /// </summary>
        protected object PrerequisiteErrorsAndWarningsUpdate(object obj)
        {
            bool hasErrors = false;
            bool hasWarnings = false;

            PrerequisiteErorsWarningsMessage message = obj as PrerequisiteErorsWarningsMessage;
            if (message != null && message.Messages.Count > 0)
            {
                // The dialog is shown only if at least one entry Failed or is a Warning; entries
                // with other statuses then appear in the list with the rest.
                if (message.Messages.Where(m => m.Status == PrequisiteStatus.Failed).Count() > 0 || message.Messages.Where(m => m.Status == PrequisiteStatus.Warning).Count() > 0)
                {
                    TargetSystemErrorsDialogVM targetVM = new TargetSystemErrorsDialogVM();
                    // Adds every entry, whatever its status, while recording whether any failure
                    // or warning is present.
                    foreach (var targetMsg in message.Messages)
                    {
                        if (targetMsg.Status == PrequisiteStatus.Failed)
                        {
                            hasErrors = true;
                        }
                        else if (targetMsg.Status == PrequisiteStatus.Warning)
                        {
                            hasWarnings = true;
                        }

                        targetVM.TargetErrors.Add(targetMsg);
                    }

                    // Failures take precedence: with at least one failure the error texts are used
                    // and the flag is cleared even before the user responds.
                    if (hasErrors)
                    {
                        targetVM.Title = ResXLocalization.GetString("TITLE_TSE_DIALOG");
                        targetVM.Line1 = ResXLocalization.GetString("FIRST_LINE_TSE_DIALOG");
                        targetVM.Line2 = ResXLocalization.GetString("SECOND_LINE_TSE_DIALOG");
                        targetVM.Line3 = ResXLocalization.GetString("THIRD_LINE_TSE_DIALOG");
                        PreRequisitesMet = false;
                    }
                    else if (hasWarnings)
                    {
                        // In the warnings-only case the second line is not assigned here.
                        targetVM.Title = ResXLocalization.GetString("WARNING_TITLE_TSE_DIALOG");
                        targetVM.Line1 = ResXLocalization.GetString("WARNING_FIRST_LINE_TSE_DIALOG");
                        targetVM.Line3 = ResXLocalization.GetString("WARNING_THIRD_LINE_TSE_DIALOG");
                    }

                    bool? result = DialogService.Resolve(DialogType.TargetSystemErrosAndWarningsDialog, targetVM).ShowDialog(DialogService.GetMainWindow());
                    // Anything but an explicit true from the dialog, including closing it without
                    // choosing, marks the prerequisites as not met.
                    if (result==null || !result.Value)
                    {
                        PreRequisitesMet = false;
                    }
                }
            }

            return null;
        }
        #endregion


        /// <summary>
        /// Any filter value other than Content and Progress leaves the list empty, so the result is
        /// an empty collection.
        /// </summary>
        protected ObservableCollection<Component> GetFilteredComponents(IEnumerable<Component> components,ComponentFilter filter)
        {
            List<Component> filteredComponents = new List<Component>();

            //SPECIFIC CASES 
            switch (filter)
            {
                case ComponentFilter.Content:
                      // Content keeps UI components whose flags include IncludeTarget; components
                      // that are not UIComponent are dropped.
                      filteredComponents = (from item in components 
                                         where item is UIComponent && ((item as UIComponent).OperationType.HasFlag(OperationType.IncludeTarget))
                                         select item).ToList();
                    break;
                case ComponentFilter.Progress:
                    // Progress keeps UI components whose flags include IncludeArchive.
                    filteredComponents = (from item in components
                                          where item is UIComponent && ((item as UIComponent).OperationType.HasFlag(OperationType.IncludeArchive))
                                          select item).ToList();
                    break;
            }


            // Second pass removes components flagged NotSelected, so for example an item with
            // IncludeTarget and NotSelected never reaches the Content result.
            return new AsyncObservableCollection<Component>((from i in filteredComponents where i is UIComponent && !((i as UIComponent).OperationType.HasFlag(OperationType.NotSelected)) select i)); 

        }


        protected ObservableCollection<Component> RemoveComponentsNotMatchingOperation(IEnumerable<Component> components, OperationType operationType)
        {
            // Keeps only UI components whose flags do not contain every bit of operationType, so
            // items carrying those flags are dropped; components that are not UIComponent are
            // dropped as well.
            return new AsyncObservableCollection<Component>((from item in components.ToList()
                                          where item is UIComponent && !((item as UIComponent).OperationType.HasFlag(operationType))
                                          select item));
        }




        #endregion

        #endregion
    }
}
