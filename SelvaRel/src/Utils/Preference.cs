/*
 * Wraps Xamarin.Essentials Preferences with typed get and set pairs, each bound to one key from
 * Constant. When nothing is stored, the getters return a default: an empty string for the uiid and
 * the push token, Constant.APP_ID for the app id, and "0" for the last version. The version model
 * is stored as raw JSON text and parsed on each read, so SetVersionModel must receive text that
 * Serialize.FromJson accepts.
 */
using SelvaRel.Models.Version;
using Xamarin.Essentials;


namespace SelvaRel.Utils
{
    public class Preference
    {
        public static void SetUiid(string uiid)
        {
            Preferences.Set(Constant.PREF_UIID, uiid);
        }


        public static string GetUiid()
        {
            return Preferences.Get(Constant.PREF_UIID, string.Empty);
        }


        public static void SetNotificationPushToken(string token)
        {
            Preferences.Set(Constant.PREF_NOTIFICATION_PUSH_TOKEN, token);
        }


        public static string GetNotificationPushToken()
        {
            return Preferences.Get(Constant.PREF_NOTIFICATION_PUSH_TOKEN, string.Empty);
        }

        public static void SetAppId(string appId)
        {
            Preferences.Set(Constant.PREF_APP_ID, appId);
        }


        public static string GetAppId()
        {
            return Preferences.Get(Constant.PREF_APP_ID, Constant.APP_ID);
        }


        public static void SetVersionModel(string data)
        {
            Preferences.Set(Constant.PREF_VERSION_MODEL, data);
        }


        public static VersionModel GetVersionModel()
        {
            // A null default lets this method tell "no model saved" apart from stored text, and
            // callers rely on the resulting null.
            string data = Preferences.Get(Constant.PREF_VERSION_MODEL, null);
            if (data != null)
            {
                return Serialize.FromJson(data);
            }

            return null;
        }


        public static void SetLastVersion(string version)
        {
            Preferences.Set(Constant.PREF_LAST_VERSION, version);
        }


        public static string GetLastVersion()
        {
            // "0" is the version sent when nothing has been cached, and MainPage treats it as a
            // first download.
            return Preferences.Get(Constant.PREF_LAST_VERSION, "0");
        }
    }
}
