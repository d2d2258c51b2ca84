/*
 * Covers start-up: the app id typed at a prompt chooses which configuration is requested, the
 * request path carries the id, platform and screen layout with density, and the result is cached
 * in preferences. Download failures raise an alert that offers another try. Phone.Home and
 * Phone.Start take the scripted prompt answers as newline-separated text plus an optional action
 * that sets device state or preferences. WebService.ConfigurationRequests records each request
 * path. The last test checks Serialize directly on JSON text.
 */
using System.Linq;
using Newtonsoft.Json;
using SelvaRel.DependencyService;
using SelvaRel.Models.Version;
using SelvaRel.Server;
using SelvaRel.Utils;
using SelvaRel.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace SelvaRel.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartFetchesTheConfigurationOfTheTypedAppCachesItAndOpensTheHomeScreen()
        {
            Phone.Home("1");

            var navigation = (NavigationPage)Application.Current.MainPage;
            Assert.IsType<HomePage>(navigation.CurrentPage);
            Assert.Equal(Color.FromHex("#1B5E20"), navigation.BarBackgroundColor);
            // A phone with default display values asks for xhdpi with id 1.
            Assert.Equal("/json/1/android/xhdpi/init/0", WebService.ConfigurationRequests.Last());
            // Version and domain are read from preferences, showing the downloaded configuration
            // was stored.
            Assert.Equal("3", Preference.GetLastVersion());
            Assert.Equal("www.selvarel.example", Preference.GetVersionModel().domain);
        }

        [Fact]
        public void ATabletAsksForTheLandscapeLayoutOfItsDensity()
        {
            Phone.Home("1", () =>
            {
                DeviceInfo.Idiom = DeviceIdiom.Tablet;
                // With Tablet idiom and display argument 2, the path segment becomes
                // sw600dp-land-hdpi instead of xhdpi.
                DeviceDisplay.MainDisplayInfo = new DisplayInfo(2);
            });

            Assert.Equal("/json/1/android/sw600dp-land-hdpi/init/0", WebService.ConfigurationRequests.Last());
        }

        [Fact]
        public void OkAtThePromptStoresTheIdAndStartsAfresh()
        {
            // The answer " 2 " is trimmed to "2" and replaces the stored "7", and the request path
            // matches a first start despite the cached version "3".
            Phone.Home(" 2 ", () =>
            {
                Preference.SetAppId("7");
                Preference.SetLastVersion("3");
            });

            Assert.Equal("2", Preference.GetAppId());
            Assert.Equal("/json/2/android/xhdpi/init/0", WebService.ConfigurationRequests.Last());
        }

        [Fact]
        public void CancellingTheAppIdPromptClosesTheApp()
        {
            // An empty answer counts as cancelling the prompt.
            var activity = Phone.Start("");

            Phone.RunUntil(() => activity.IsFinishing);
            Assert.Equal("fr.selvarel.app", Xamarin.Forms.DependencyService.Get<IPackageName>().PackageName);
            Assert.Contains("Prompt: Identifiant", Phone.Output.ToString());
        }

        [Fact]
        public void OfflineOrAFailedDownloadWithNothingCachedAlertsThenOuiTriesAgainAndNonCloses()
        {
            // Answers id 1 and then Oui once; the retry fails again and the run ends with the
            // activity finishing.
            var activity = Phone.Start("1\nOui\n", () => Connectivity.NetworkAccess = NetworkAccess.None);

            Phone.RunUntil(() => activity.IsFinishing);
            // Splitting on the alert text gives one more piece than matches, so two alerts mean
            // three pieces; the same count after the second start shows Output only holds lines
            // from the current start.
            Assert.Equal(2, Phone.Output.ToString().Split("Alert: Erreur de connexion").Length - 1);

            // The service knows no app 404, so each download fails.
            activity = Phone.Start("404\nOui\n");
            Phone.RunUntil(() => activity.IsFinishing);
            Assert.Equal(2, Phone.Output.ToString().Split("Alert: Erreur de connexion").Length - 1);
        }

        [Fact]
        public void TheConfigurationNeedsEveryAllowNullKeyAndKeepsDatesAsText()
        {
            // Every key is present with a null value, which the model accepts.
            const string keys = "\"domain\":null,\"splashscreen\":null,\"template\":null,\"headermenu\":null,\"home\":null,\"applicationbar\":null,\"pages\":null";

            // date_min stays the same text rather than being parsed into a date.
            var model = Serialize.FromJson("{\"status\":\"update\",\"version\":4," + keys + ",\"forms\":[{\"fields\":[{\"date_min\":\"2020-01-02T03:04:05Z\",\"$type\":\"x\"}]}]}");
            // versionressources is absent from the JSON and comes back as 0.
            Assert.Equal(0, model.versionressources);
            Assert.Equal("2020-01-02T03:04:05Z", model.forms[0].fields[0].date_min);
            // Writing the model and reading it back keeps version 4.
            Assert.Equal(4, Serialize.FromJson(model.ToJson()).version);

            // Leaving out the allow-null keys makes Json.NET throw, since such keys must be
            // present even though null is accepted.
            Assert.Throws<JsonSerializationException>(() => Serialize.FromJson("{\"status\":\"update\",\"version\":4," + keys + "}"));
        }
    }
}
