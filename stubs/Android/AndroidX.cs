// Stand-in for AndroidX.Core (not served here): NotificationCompat.Builder builds the same
// notification as Android's own builder.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Notification.Builder
        {
            public Builder(Context context) : base(context)
            {
            }

            public Builder(Context context, string channelId) : base(context) => SetChannelId(channelId);
        }
    }
}
