/*
 * Holds shared settings: the default app id, web service URL templates, the keys under which
 * Preference stores values, and the names of menu item types.
 */
namespace SelvaRel.Utils
{
    public static class Constant
    {
        /// <summary>
        /// Returned by Preference.GetAppId as the fallback when no app id has been saved.
        /// </summary>
        public static readonly string APP_ID = "1";
        public static string[] DOMAINS = { "selvarel.example", "jallavio.example", "lormevex.example", "192.168" };

        /**** WEB Service *****/
        public static readonly string URL = "http://espaceclient.selvarel.example";

        /// <summary>
        /// Relative path templates whose numbered placeholders {0}, {1}… are filled in by string
        /// formatting.
        /// </summary>
        public static readonly string WEB_VERSION_URL = "json/{0}/{1}/{2}/init/{3}";

        public static readonly string WEB_PUSH_URL = "push/device/subscribe/{0}/{1}/{2}?token={3}&deviceId={4}";
        /**** End WEB Service *****/

        public static readonly string PREF_UIID = "PREF_UIID";
        /// <summary>
        /// Preference reads and writes values under these key names, so renaming one leaves values
        /// already stored under the old name unreachable.
        /// </summary>
        public static readonly string PREF_NOTIFICATION_PUSH_TOKEN = "PREF_NOTIFICATION_PUSH_TOKEN";
        public static readonly string PREF_APP_ID = "PREF_APP_ID";
        public static readonly string PREF_VERSION_MODEL = "PREF_VERSION_MODEL";
        public static readonly string PREF_LAST_VERSION = "PREF_LAST_VERSION";

        /**** Menu type *****/
        public static readonly string TYPE_URL = "url";
        public static readonly string TYPE_PHONE = "phone";
        public static readonly string TYPE_PAGE = "page";

    }
}
