/*
 * Shared contract for notification reporting; each of the service interfaces that
 * DependencyManager registers extends it, so one event carries errors and progress from any of
 * them.
 */
using System;
using ConfigurationManager.Business.Cymevia.Common.Events;

namespace ConfigurationManager.Business.Cymevia.Common.Services
{
    public interface ICymeviaService
    {
        #region Events
        event EventHandler<NotificationArgs> SendNotification;
        #endregion Events

        #region Methods
        void NotifyError(string errorMsg, string componentType, string itemName, string errorCode, string sender);

        void NotifyStatus(string componentType, string action, string itemName, int currentCount, int totalItems);
        #endregion Methods
    }
}
