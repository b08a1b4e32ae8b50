/*
 * Carries one error or status notification; Type says which group of properties was filled.
 */
using System;

namespace ConfigurationManager.Business.Cymevia.Common.Events
{
    /// <summary>
    /// Serializable lets remoting copy an instance by value when an event is raised across an
    /// AppDomain boundary.
    /// </summary>
    [Serializable]
    public class NotificationArgs : EventArgs
    {
        #region Properties
        public NotificationType Type { get; set; }

        //Error Notification
        public string ErrorMsg { get; set; }
        /// <summary>
        /// ComponentType and ItemName are filled for both error and status notifications.
        /// </summary>
        public string ComponentType { get; set; }
        public string ItemName { get; set; }
        public string ErrorCode { get; set; }
        public string Sender { get; set; }

        //Status Notification
        public string Action { get; set; }
        public int CurrentCount { get; set; }
        public int TotalItems { get; set; }

        #endregion Properties
    }
}
