/*
 * Keeps the device registered for push notifications. When Firebase issues a new instance token,
 * the token is saved to preferences and sent to the push endpoint in a GET request, together with
 * the app id and a device id. The Id property persists the first device id it settles on, so later
 * requests reuse it. SendRegistrationToServerAsync is static so the Notifications dependency
 * service can resend the saved token.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Firebase.Iid;
using SelvaRel.Droid;
using System.Threading.Tasks;
using System.Net.Http;
using SelvaRel.Utils;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using RestSharp;
using SelvaRel.Models.Push;

namespace SelvaRel.Droid
{
    [Service, IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    [Obsolete]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        static string id = string.Empty;

        public static string Id
        {
            get
            {
                id = Preference.GetUiid();

                // A stored id wins, so the device keeps one id across launches.
                if (!string.IsNullOrWhiteSpace(id))
                {
                    return id;
                }

                id = Android.OS.Build.Serial;

                // When the serial is empty or a placeholder value, the Android ID is used instead;
                // if reading it throws, a random id prefixed with "rand" is made.
                if (string.IsNullOrWhiteSpace(id) || id == "unknown" || id == "0")
                {
                    try
                    {
                        Android.Content.Context context = Application.Context;
                        id = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    }
                    catch (System.Exception)
                    {
                        id = "rand" + Randoms.RandomString(16, true);
                    }
                }

                Preference.SetUiid(id);

                return id;
            }
        }

        [Obsolete]
        public override async void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Preference.SetNotificationPushToken(refreshedToken);
            Log.Debug(TAG, "Refreshed tokenandroid: " + refreshedToken);

            await SendRegistrationToServerAsync(refreshedToken);
        }

        public static async Task<IRestResponse<PushModel>> SendRegistrationToServerAsync(string token)
        {
            var client = new RestClient(Constant.URL);
            var request = new RestRequest(string.Format(Constant.WEB_PUSH_URL, Preference.GetAppId(), "android", "1", token, Id), Method.GET);
            request.RequestFormat = DataFormat.Json;

            // Reads the field, not the property, so it logs the value that the Id call above just
            // stored.
            Log.Debug(TAG, string.Format(Constant.WEB_PUSH_URL, Preference.GetAppId(), "android", "1", token, id));

            var response = await client.ExecuteGetAsync<PushModel>(request);

            // Any status other than 200 OK yields null rather than the response, so callers must
            // check for null.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                Log.Debug(TAG, "Refreshed token android IsSuccessful: " + token);
                return response;
            }

            return null;
        }
    }
}
