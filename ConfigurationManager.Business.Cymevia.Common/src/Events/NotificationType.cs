/*
 * Picks which NotificationArgs fields a notification fills: error or progress.
 */
namespace ConfigurationManager.Business.Cymevia.Common.Events
{
    public enum NotificationType
    {
        Error,
        Status
    }
}
