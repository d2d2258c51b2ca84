/*
 * Requests the version configuration with an HTTP GET and returns RestSharp's raw response,
 * leaving status checks and the use of Data to the caller.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SelvaRel.Models.Version;
using SelvaRel.Utils;
using RestSharp;
using Xamarin.Essentials;

namespace SelvaRel.Service
{
    public class VersionModelService
    {
        public static async Task<IRestResponse<VersionModel>> GetData(String resolution, String version)
        {

            var client = new RestClient(Constant.URL);

            // The path is filled with the app id, the lowercased platform name, the resolution and
            // the version, in that order.
            var request = new RestRequest(string.Format(Constant.WEB_VERSION_URL, Preference.GetAppId(), DeviceInfo.Platform.ToString().ToLower(), resolution, version), Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            return await client.ExecuteGetAsync<VersionModel>(request);

        }
    }
}
