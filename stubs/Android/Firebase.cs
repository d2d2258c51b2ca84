// Stand-in for Firebase Cloud Messaging (not served here): the services Firebase calls into and the
// messages it hands them. The device's token is made once per install, as Firebase does.
using System;
using Android.App;

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        [Obsolete]
        public virtual void OnTokenRefresh()
        {
        }
    }

    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token { get; set; } = Guid.NewGuid().ToString("N");
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage
    {
        readonly Notification notification;

        public RemoteMessage(string from, Notification notification)
        {
            From = from;
            this.notification = notification;
        }

        public string From { get; }

        /// <summary>Null for a data-only message.</summary>
        public Notification GetNotification() => notification;

        public class Notification
        {
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }
            public string Body { get; }
        }
    }
}
