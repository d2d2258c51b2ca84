/*
 * Returns JavaScript that rewrites each anchor on the page so its href carries app=true. The
 * script replaces the value of an existing app parameter, or appends the parameter with ? or & as
 * needed. Any link containing 'menu:' is left unchanged.
 */
namespace SelvaRel.Utils
{
    public class WebviewTools
    {
        public static string LinkScript()
        {
            // The regex captures the separator before the key and the delimiter after it, and the
            // replacement keeps both: 'a?app=x&b=1' becomes 'a?app=true&b=1'.
            return "" +

                "function updateQueryStringParameter(uri, key, value) {" +
                "if(uri.indexOf('menu:') <= -1) { " +
                "var re = new RegExp(\"([?&])\" + key + \"=.*?(&|$)\", \"i\"); " +
                "var separator = uri.indexOf('?') !== -1 ? \"&\" : \"?\"; " +
                "if (uri.match(re)) { return uri.replace(re, '$1' + key + \"=\" + value + '$2'); " +
                "} else { return uri + separator + key + \"=\" + value; } " +
                "} else return uri; }" +

                "/*alert('start JS');*/ " +
                "var anchors = document.getElementsByTagName(\"a\"); " +

                "for (var i = 0; i < anchors.length; i++) { " +
                "anchors[i].href = updateQueryStringParameter(anchors[i].href, 'app', 'true'); " +
                "/*alert(anchors[i].href)*/ " +
                "} " +
                "/*alert('end JS');*/ ";
        }
    }
}
