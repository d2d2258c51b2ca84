/*
 * Receives Firebase Cloud Messaging messages while this service runs and turns each one that
 * carries a notification payload into a local Android notification. OnMessageReceived drops
 * data-only messages and passes the payload to SendNotification. SendNotification builds a
 * notification whose tap opens MainActivity, creates the notification channel on Android 8.0 and
 * later, and posts the notification.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Messaging;
using SelvaRel.Utils;

namespace SelvaRel.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    [IntentFilter(new[] { "GET_NOTIFICATION_INTENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
            Android.Util.Log.Debug(TAG, "From: " + message.From);

            // GetNotification() is null for data-only messages, which have nothing to show.
            if (message.GetNotification() == null)
            {
                return;
            }
            // The body is read only for logging; SendNotification receives the whole payload
            // object.
            string messageBody = message.GetNotification().Body;
            Android.Util.Log.Debug(TAG, "Notification Message Body: " + messageBody);

            SendNotification(message.GetNotification());
        }


        void SendNotification(RemoteMessage.Notification notification)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // With ClearTop, if MainActivity is already in the task, the activities above it are
            // finished rather than a second copy being stacked on top.
            intent.AddFlags(ActivityFlags.ClearTop);
            // OneShot lets this pending intent fire only once, so the first tap consumes it.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

            // Title and body are copied straight from the FCM payload, and SetAutoCancel removes
            // the notification once it is tapped.
            var notificationBuilder = new Notification.Builder(this)
                                      .SetContentTitle(notification.Title)
                                      .SetSmallIcon(Resource.Drawable.ic_stat_name)
                                      .SetContentText(notification.Body)
                                      .SetAutoCancel(true)
                                      .SetContentIntent(pendingIntent);

            // From Android 8.0 (API 26) a notification without a channel is not shown, so the
            // channel is created here on every call. Creating a channel whose id already exists
            // keeps that channel rather than adding a duplicate.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel channel = new NotificationChannel(NotificationsConstants.CHANNEL_ID, "channel_name", NotificationImportance.High)
                {
                    Description = "channel_description"
                };
                NotificationManager notificationManager2 = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
                notificationManager2.CreateNotificationChannel(channel);
                // Ties the builder to that channel, since the builder was constructed without one.
                notificationBuilder.SetChannelId(NotificationsConstants.CHANNEL_ID);
            }

            var notificationManager = Android.App.NotificationManager.FromContext(this);
            // A random id per notification means a new one normally appears alongside earlier ones
            // instead of replacing them; Notify with a repeated id would update the existing
            // notification.
            notificationManager.Notify(new Random().Next(), notificationBuilder.Build());
        }

        void SendNotification(string messageBody, IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                var notificationBuilder1 = new NotificationCompat.Builder(this)
                                          .SetContentTitle("Header")
                                          .SetSmallIcon(Resource.Drawable.ic_stat_name)
                                          .SetContentText("body")
                                          .SetAutoCancel(true)
                                          .SetContentIntent(pendingIntent);
                var notificationManager1 = this.GetSystemService(Android.Content.Context.NotificationService) as Android.App.NotificationManager;
                notificationManager1.Notify(new Random().Next(), notificationBuilder1.Build());
                return;
            }

            var notificationBuilder = new NotificationCompat.Builder(this, NotificationsConstants.CHANNEL_ID)
                                      .SetContentTitle("Header")
                                      .SetSmallIcon(Resource.Drawable.ic_stat_name)
                                      .SetContentText("body")
                                      .SetAutoCancel(true)
                                      .SetContentIntent(pendingIntent);

            var notificationManager = this.GetSystemService(Android.Content.Context.NotificationService) as Android.App.NotificationManager;

            NotificationChannel channel = new NotificationChannel(NotificationsConstants.CHANNEL_ID, "FCM Notifications", NotificationImportance.Default);
            notificationManager.CreateNotificationChannel(channel);

            notificationManager.Notify(new Random().Next(), notificationBuilder.Build());
        }
    }
}
