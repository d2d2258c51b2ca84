/*
 * Implements push registration for shared code on Android by resending the push token saved in
 * preferences to the push endpoint. It relies on MyFirebaseIIDService having already stored a
 * token when Firebase issued it.
 */
using System;
using System.Threading.Tasks;
using SelvaRel.DependencyService;
using Xamarin.Forms;
using Android.App;
using SelvaRel.Droid.DependencyService;
using AndroidX.Core.App;
using Firebase.Messaging;
using Firebase.Iid;
using SelvaRel.Utils;
using Android.Util;

[assembly: Dependency(typeof(Notifications))]

namespace SelvaRel.Droid.DependencyService
{
    public class Notifications : INotifications
    {
        [Obsolete]
        public async Task Register()
        {
            // The token is stored by OnTokenRefresh; until that has run it is empty and nothing
            // is sent.
            var token = Preference.GetNotificationPushToken();
            System.Console.WriteLine("token android: " + token);
            if(!string.IsNullOrEmpty(token))
                await MyFirebaseIIDService.SendRegistrationToServerAsync(token);
        }

        public Task Unregister()
        {
            return Task.CompletedTask;
        }
    }
}
