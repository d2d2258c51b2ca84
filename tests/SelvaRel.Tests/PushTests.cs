/*
 * Tests of the app's push path, each starting the app through Phone with scripted answer lines. A
 * Firebase token refresh must store the token and subscribe the device with the local web service.
 * A refused subscription must give null. The device id must fall back in a fixed order. The home
 * screen must resend only a token that is stored. Incoming messages must become notifications
 * whose channel depends on the Android version.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using SelvaRel.Droid;
using SelvaRel.Server;
using SelvaRel.Utils;
using Xunit;

namespace SelvaRel.Tests
{
    public class PushTests
    {
        [Fact]
        public void ATokenRefreshStoresTheTokenAndSubscribesTheDevice()
        {
            Phone.Start("1\n");
            // Set before the refresh so that the service reads this token rather than the one made
            // at install.
            FirebaseInstanceId.Instance.Token = "token-refresh";

            new MyFirebaseIIDService().OnTokenRefresh();

            // Subscribing runs asynchronously, so the main looper is drained until it lands.
            // Subscriptions is shared across tests, which is why it is filtered by this token.
            Phone.RunUntil(() => WebService.Subscriptions.Any(s => s.Token == "token-refresh"));
            Assert.Equal("token-refresh", Preference.GetNotificationPushToken());
            // Expected record: app 1, platform "android", number "1", and the device id that
            // Preference now holds.
            Assert.Equal(new Subscription("1", "android", "1", "token-refresh", Preference.GetUiid()),
                WebService.Subscriptions.Last(s => s.Token == "token-refresh"));
        }

        [Fact]
        public void ASubscriptionThatTheServiceRefusesGivesNull()
        {
            // As in Phone.Home, the answer line is the app id. 404 has no file in the service's
            // apps folder, which holds only 1 and 2, so the subscribe call gets NotFound.
            Phone.Start("404\n");
            var refused = MyFirebaseIIDService.SendRegistrationToServerAsync("token-answer");
            Phone.RunUntil(() => refused.IsCompleted);
            Assert.Null(refused.Result);
        }

        [Fact]
        public void TheDeviceIdIsTheStoredOneElseTheSerialElseTheAndroidIdElseRandom()
        {
            Phone.Start("");

            Preference.SetUiid("stored");
            Assert.Equal("stored", MyFirebaseIIDService.Id);

            Preference.SetUiid(null);
            Build.Serial = "SERIAL42";
            Assert.Equal("SERIAL42", MyFirebaseIIDService.Id);
            Assert.Equal("SERIAL42", Preference.GetUiid());

            foreach (var serial in new[] { "", "unknown", "0" })
            {
                // Cleared on every pass, since otherwise the id stored on the previous pass would
                // be returned before the serial is looked at.
                Preference.SetUiid(null);
                Build.Serial = serial;
                // Each of these serials is passed over, so the id comes from the Android id, which
                // the stub gives as 16 lowercase hex digits.
                Assert.Matches("^[0-9a-f]{16}$", MyFirebaseIIDService.Id);
            }

            Preference.SetUiid(null);
            // With no application context the Android id can't be read, so the id must take the
            // random form.
            Application.Context = null;
            Assert.Matches("^rand[a-z]{16}[0-9]+$", MyFirebaseIIDService.Id);
        }

        [Fact]
        public void TheHomeScreenSendsAStoredTokenAndNoEmptyOne()
        {
            // The token is stored after Phone resets preferences and before the app starts. The
            // second Home call resets again, leaving no token, and Output is replaced on each
            // start, so only that run is checked.
            Phone.Home("1", () => Preference.SetNotificationPushToken("token-home"));
            Phone.RunUntil(() => WebService.Subscriptions.Any(s => s.Token == "token-home"));

            Phone.Home("1");
            Assert.DoesNotContain("push/device/subscribe", Phone.Output.ToString());
        }

        [Fact]
        public void AMessageShowsANotificationThatOpensTheAppOnTheChannelFromAndroidO()
        {
            Phone.Start("");
            var dataOnly = NotificationManager.Posted.Count;
            new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("sender", null));
            Assert.Equal(dataOnly, NotificationManager.Posted.Count);

            // On N the notification carries no channel. On O it must carry
            // my_notification_channel, because Notify drops any O notification whose channel was
            // never created, so the post itself shows the channel exists.
            foreach (var (sdk, channel) in new[] { (BuildVersionCodes.N, null), (BuildVersionCodes.O, "my_notification_channel") })
            {
                Build.VERSION.SdkInt = sdk;
                var shown = NotificationManager.Posted.Count;

                new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("sender", new RemoteMessage.Notification("Titre", "Corps")));

                Assert.Equal(shown + 1, NotificationManager.Posted.Count);
                var notification = NotificationManager.Posted.Last();
                Assert.Equal(("Titre", "Corps", Resource.Drawable.ic_stat_name, true, channel),
                    (notification.Title, notification.Text, notification.SmallIcon, notification.AutoCancel, notification.ChannelId));
                Assert.Equal(PendingIntentFlags.OneShot, notification.ContentIntent.Flags);
                Assert.Equal(typeof(MainActivity), notification.ContentIntent.Intent.Component);
                Assert.Equal(ActivityFlags.ClearTop, notification.ContentIntent.Intent.Flags);
            }
        }
    }
}
