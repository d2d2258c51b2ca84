/*
 * Holds fixed notification settings: a connection string, a hub name, the NotificationUpdateData
 * string, a channel identifier and a notification id of 0.
 */
using Xamarin.Essentials;

namespace SelvaRel.Utils
{
    /// <summary>
    /// Contantes pour les notifications
    /// </summary>
    public static class NotificationsConstants
    {

        public const string ConnectionString = 
            "Endpoint=sb://notificationhub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";

        public const string NotificationHubName = "YOUR_NOTIFICATION_HUB_NAME";

        public const string NotificationUpdateData = "NotificationUpdateData";
        public const string CHANNEL_ID = "my_notification_channel";
        public const int NOTIFICATION_ID = 0;
    }
}
