/*
 * Reports job progress, warnings and errors to the log and to a listener reached through
 * Messenger.Default. Each notification fills the single shared StatusCallbackMessage.Instance,
 * sends it, and, for errors and warnings, reads back the user's reply. CheckReceiveUserResoponse
 * stores that reply in the static _errorResponse. Both objects are shared across threads, so every
 * fill-send-read sequence runs under status_lock. Error notifications turn a Cancel or Skip reply
 * into an exception. Warning notifications instead cancel the caller's CancellationTokenSource.
 * Status notifications check the cancellation token after publishing.
 */
using System;
using System.Web;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Localization;
using System.Threading;
using ConfigurationManager.Product.Business.Jobs.Exceptions;
using ConfigurationManager.Framework.SharedTypes.Constants;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    public class NotificationHelper
    {
        /// <summary>
        /// Guards StatusCallbackMessage.Instance and _errorResponse. This stops a second caller
        /// from overwriting the shared message, or the stored answer, between one caller's send and
        /// its read of the reply.
        /// </summary>
        internal static object status_lock = new object();
        /// <summary>
        /// The last answer received from the user. It starts as Ignore and is replaced only when a
        /// reply is a UserResponseMessage. If a notification gets any other reply, it reads
        /// whatever answer an earlier notification left here.
        /// </summary>
        public static ErrorResponse _errorResponse = ErrorResponse.Ignore;

        /// <summary>
        /// Logs a high-severity error, publishes it with a generated "item skipped" text and a
        /// "skip all remaining" text, and waits for the reply. A returned value is never Cancel or
        /// Skip, because those two answers leave this method as exceptions.
        /// </summary>
        public static ErrorResponse NotifyError(string errorMsg, string componentType, string itemName, string errorCode, string sender)
        {
            Log log = new Log()
            {
                ComponentType = componentType,
                DateTime = DateTime.Now,
                ItemName = itemName,
                LogType = LogType.ERROR,
                Message = errorMsg,
                Module = ConfigurationManager.Framework.SharedTypes.Enums.Module.CM,
                SenderName = sender,
                Severity = LogSeverity.High,
                LogCode = errorCode
            };
            Logger.Instance.Write(log);

            ErrorResponse answer;
            // The lock spans everything from filling the shared message to copying the answer.
            // This keeps the answer read here tied to the message this call sent.
            lock (status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.Error;
            StatusCallbackMessage.Instance.SetErrorMessage(log);
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.CanUserContinue = true;
            // For example, a componentType of "Reports" produces the localized skipped-item text
            // for "Report".
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.MsgToUser = GetItemTypeName(componentType);
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.SkipMessage = 
                string.Format(ResXLocalization.GetString("TEXT_SKIP_ALL_REMAINING"), componentType);

            // Notify returns the subscriber's reply. Only that reply can update _errorResponse.
            Object response = Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance);
         
            CheckReceiveUserResoponse(response);
            // The answer is copied into a local while the lock is still held, so the checks below
            // are unaffected by later writes to the static field.
            answer = _errorResponse;
            }
            // Cancel becomes JobCancelledOnError and Skip becomes JobSkippedOnError. Ignore, and
            // any other answer, is returned to the caller.
            if(answer == ErrorResponse.Cancel)
                throw new JobCancelledOnError();
            if(answer == ErrorResponse.Skip)
                throw new JobSkippedOnError();
           
            return answer;
        }


        /// <summary>
        /// Same flow as the overload above, except that the user message and skip message come from
        /// the caller instead of being built from componentType.
        /// </summary>
        public static ErrorResponse NotifyError(string errorMsg, string componentType, string itemName, string errorCode, string sender, string messageTouser, string skipMessage)
        {
            Log log = new Log()
            {
                ComponentType = componentType,
                DateTime = DateTime.Now,
                ItemName = itemName,
                LogType = LogType.ERROR,
                Message = errorMsg,
                Module = ConfigurationManager.Framework.SharedTypes.Enums.Module.CM,
                SenderName = sender,
                Severity = LogSeverity.High,
                LogCode = errorCode
            };
            Logger.Instance.Write(log);

            ErrorResponse answer;
            lock (status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.Error;
            StatusCallbackMessage.Instance.SetErrorMessage(log);
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.CanUserContinue = true;
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.MsgToUser = messageTouser;
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.SkipMessage = skipMessage;

            Object response = Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance);

            CheckReceiveUserResoponse(response);
            answer = _errorResponse;
            }
            if (answer == ErrorResponse.Cancel)
                throw new JobCancelledOnError();
            if (answer == ErrorResponse.Skip)
                throw new JobSkippedOnError();

            return answer;
        }


        /// <summary>
        /// Logs a low-severity warning and publishes it with Warning status. A Cancel reply calls
        /// cts.Cancel instead of throwing, and the answer is still returned. Passing true makes the
        /// first exception thrown by a registered callback propagate at once.
        /// </summary>
        public static ErrorResponse NotifyWarning(string warningMessage, string componentType, string itemName, string errorCode, string sender, CancellationTokenSource cts)
        {
            Log log = new Log()
            {
                ComponentType = componentType,
                DateTime = DateTime.Now,
                ItemName = itemName,
                LogType = LogType.WARNING,
                Message = warningMessage,
                Module = Framework.SharedTypes.Enums.Module.CM,
                SenderName = sender,
                Severity = LogSeverity.Low,
                LogCode = errorCode
            };
            Logger.Instance.Write(log);

            ErrorResponse answer;
            lock (status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.Warning;
            StatusCallbackMessage.Instance.SetErrorMessage(log);
            Object response = Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance);
            CheckReceiveUserResoponse(response);
            answer = _errorResponse;
            }
            if(answer == ErrorResponse.Cancel)
                cts.Cancel(true);          

            return answer;
        }

        /// <summary>
        /// The detailed text goes to the log entry and the short text is shown to the user as
        /// MsgToUser. This log entry carries no item name, sender or log code.
        /// </summary>
        public static ErrorResponse NotifyWarning(string warningMessage, string detailedWarningMessage, string componentType, CancellationTokenSource cts)
        {
            Log log = new Log()
            {
                ComponentType = componentType,
                DateTime = DateTime.Now,
                LogType = LogType.WARNING,
                Message = detailedWarningMessage,
                Module = Framework.SharedTypes.Enums.Module.CM,
                Severity = LogSeverity.Low,               
            };
            Logger.Instance.Write(log);

            ErrorResponse answer;
            lock (status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.Warning;
            StatusCallbackMessage.Instance.SetErrorMessage(log);
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.MsgToUser = warningMessage;
           
            Object response = Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance);
            CheckReceiveUserResoponse(response);
            answer = _errorResponse;
            }
            if (answer == ErrorResponse.Cancel)
                cts.Cancel(true);

            return answer;
        }

        /// <summary>
        /// Drops one trailing "s" in any case before formatting the localized skipped-item text:
        /// "Reports" becomes "Report". A null componentType throws.
        /// </summary>
        public static string GetItemTypeName(string componentType)
        {
            string itemName = componentType;
            if(componentType.EndsWith("s", StringComparison.OrdinalIgnoreCase))
            {
                itemName = (componentType.Substring(0, componentType.Length - 1));
            }
            return string.Format(ResXLocalization.GetString("LOG_ITEM_SKIPPED"), itemName);
       }


        /// <summary>
        /// Publishes progress, then throws OperationCanceledException if cancellation was
        /// requested. The check runs after the lock is released, so the update is still sent on the
        /// step that gets cancelled.
        /// </summary>
        public static void NotifyStatus(string componentType, string action, string itemName, int totalItems, CancellationToken token)
        {
            lock (status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.StatusInfo;
            StatusCallbackMessage.Instance.SetStatusMessage(componentType, action, itemName, totalItems);
            Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance);
            }
            token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Publishes a job-state change only. This overload checks no cancellation token.
        /// </summary>
        public static void NotifyStatus(string componentType, JobState state)
        {
            lock (status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.StatusInfo;
            StatusCallbackMessage.Instance.SetStatusMessage(componentType, state);
            Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance);
            }
        } 

        public static void NotifyStatus(string componentType, string action, string itemName, int currentCount, int totalItems, CancellationTokenSource cts)
        {
            NotifyStatus(componentType, action, itemName, currentCount, totalItems, cts.Token);
        } 
      
        /// <summary>
        /// CurrentItemCount is set after SetStatusMessage fills the shared message and before it is
        /// sent, so the listener receives this count.
        /// </summary>
        public static void NotifyStatus(string componentType, string action, string itemName, int currentCount, int totalItems, CancellationToken token)
        {
            lock (status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.StatusInfo;
            StatusCallbackMessage.Instance.SetStatusMessage(componentType, action, itemName, totalItems);
            StatusCallbackMessage.Instance.StatusMessageObj.CurrentItemCount = currentCount;
            Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance);
            }
            token.ThrowIfCancellationRequested();
        } 
      
        public static void NotifyStatus(string componentType, string action, string itemName, int totalItems, CancellationTokenSource cts)
        {
            // The lock keeps the status update and its log entry together among callers of the two
            // locking overloads. The other overloads take it only around the shared message.
            lock (status_lock)
            {
                // Locks are reentrant, so the nested call can take status_lock again. If
                // cancellation has been requested, that call throws before the log entry below,
                // and no entry is written for the cancelled step.
                NotifyStatus(componentType, action, itemName, totalItems, cts.Token);
                Log log = new Log()
                {
                    ComponentType = componentType,
                    DateTime = DateTime.Now,
                    LogType = LogType.INFORMATIONAL,
                    Message = GetLogString(componentType, itemName, action),
                    Module = Framework.SharedTypes.Enums.Module.CM,
                    Severity = LogSeverity.Low
                };
                Logger.Instance.Write(log);
            }
        }

        public static void NotifyStatus(string componentType, string action, string itemName, Framework.SharedTypes.Classes.ConfigurationModel.Component component, CancellationTokenSource cts)
        {
            // A null component is reported with a total of 0 items.
            int count = (component != null ) ? component.ComponentItems.Count : 0;
            lock (status_lock)
            {
                NotifyStatus(componentType, action, itemName, count, cts.Token);
                Log log = new Log()
                {
                    ComponentType = componentType,
                    DateTime = DateTime.Now,
                    LogType = LogType.INFORMATIONAL,
                    Message = GetLogString(componentType, itemName, action),
                    Module = Framework.SharedTypes.Enums.Module.CM,
                    Severity = LogSeverity.Low
                };
                Logger.Instance.Write(log);
            }
        }

        /// <summary>
        /// Writes a log entry without notifying the user. The severity is derived from logType
        /// through GetSeverity.
        /// </summary>
        public static void WriteToLog(string errorMsg, string componentType, string itemName, string errorCode, string sender, LogType logType = LogType.Info)
        {
            Log log = new Log()
            {
                ComponentType = componentType,
                DateTime = DateTime.Now,
                ItemName = itemName,
                LogType = logType,
                Message = errorMsg,
                Module = Framework.SharedTypes.Enums.Module.CM,
                SenderName = sender,
                Severity = GetSeverity(logType),
                LogCode = errorCode
            };
            Logger.Instance.Write(log);
        }

        public static void WriteToLog(string msg, LogType logType)
        {
            Logger.Instance.Write(msg, logType);
        }

        /// <summary>
        /// ERROR maps to High and WARNING maps to Low. INFORMATIONAL, and any type not listed, maps
        /// to None.
        /// </summary>
        private static LogSeverity GetSeverity(LogType lt)  
        {
            LogSeverity ls = LogSeverity.None;
            switch (lt)
            {                
                case LogType.ERROR:
                    ls = LogSeverity.High;
                    break;
                case LogType.WARNING:
                    ls = LogSeverity.Low;
                    break;
                case LogType.INFORMATIONAL:
                    ls = LogSeverity.None;
                    break;
                default:
                    break;
            }
            return ls;
        }

        /// <summary>
        /// Fills the localized template with action, componentType and component, in that order.
        /// </summary>
        static string GetLogString(string componentType, string component, string action)
        {
            return string.Format(ResXLocalization.GetString("LOG_PERFORM_ON_JOB"), action, componentType, component);
        }

        /// <summary>
        /// Replies that are not a UserResponseMessage, including null, leave _errorResponse
        /// unchanged. The reply's value is converted by name through ToString. A name that does not
        /// parse throws InvalidCastException, and TryParse has already reset the field to the
        /// enum's default value by then.
        /// </summary>
        public static void CheckReceiveUserResoponse(object data)
        {
            UserResponseMessage msg = data as UserResponseMessage;
            if(msg != null)
            {
                if(!Enum.TryParse<ErrorResponse>(msg.ErrorResponse.ToString(), out _errorResponse))
                    throw new InvalidCastException(string.Format(ResXLocalization.GetString("LOG_CANNOT_CAST_TO_ERRORRESPONSE"), data.ToString()));
            }
        }

    }

	
}
