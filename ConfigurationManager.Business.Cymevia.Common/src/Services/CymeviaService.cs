/*
 * Base class for services that report errors and progress through one event. NotifyError and
 * NotifyStatus each fill a NotificationArgs with its Type and the matching fields, then raise
 * SendNotification. Because the class derives from MarshalByRefObject, an instance created in
 * another AppDomain is used through a proxy.
 */
using System;
using ConfigurationManager.Business.Cymevia.Common.Events;

namespace ConfigurationManager.Business.Cymevia.Common.Services
{
    public class CymeviaService : MarshalByRefObject, ICymeviaService
    {
        #region ICymeviaService Implementation
        public event EventHandler<NotificationArgs> SendNotification;

        public void NotifyError(string errorMsg, string componentType, string itemName, string errorCode, string sender)
        {
            // Status-only fields keep their defaults: Action stays null, and both counts stay 0.
            var args = new NotificationArgs
                {
                    Type = NotificationType.Error,
                    ErrorMsg = errorMsg,
                    ComponentType = componentType,
                    ItemName = itemName,
                    ErrorCode = errorCode,
                    Sender = sender
                };

            OnSendNotification(args);
        }

        public void NotifyStatus(string componentType, string action, string itemName, int currentCount, int totalItems)
        {
            // Error-only fields such as ErrorMsg, ErrorCode and Sender stay null.
            var args = new NotificationArgs
                {
                    Type = NotificationType.Status,
                    ComponentType = componentType,
                    Action = action,
                    ItemName = itemName,
                    CurrentCount = currentCount,
                    TotalItems = totalItems
                };

            OnSendNotification(args);
        }
        #endregion ICymeviaService Implementation

        #region Private Methods
        protected void OnSendNotification(NotificationArgs args)
        {
            // With no subscribers, the notification is dropped without any error.
            if(SendNotification != null)
            {
                // Handlers run synchronously in subscription order, and the sender passed to them
                // is this service.
                SendNotification(this, args);
            }
        }
        #endregion Private Methods
    }
}
