/*
 * Startup page that selects the app configuration, downloads it and then opens the home page. The
 * constructor either prompts for an app id or goes straight to initData. initData stops at a
 * retry-or-close alert when the device is offline and nothing is cached. Otherwise it shows any
 * cached splash screen, maps screen density to a resource qualifier and calls loadData. loadData
 * requests the version model and caches it when its status is "update". SplashWaitAsync then reads
 * the cache and either alerts again or, after 1.5 seconds, replaces the app's main page with the
 * home page.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelvaRel.Utils;
using SelvaRel.Service;
using RestSharp;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Diagnostics;
using SelvaRel.Models.Version;
using SelvaRel.DependencyService;

namespace SelvaRel.Views
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();

            // With a debugger attached or under this package name, the user picks the app id
            // first; otherwise the saved id, or Constant.APP_ID, is used as is.
            if (Debugger.IsAttached || Xamarin.Forms.DependencyService.Get<IPackageName>().PackageName == "fr.selvarel.app")
            {
                chooseApp();
            }
            else
            {
                initData();
            }
        }


        private async void chooseApp()
        {
            // The prompt accepts up to 5 numeric characters and is prefilled with the current id;
            // the result is null when Cancel is pressed, which closes the app.
            string result = await DisplayPromptAsync("Identifiant", "APP ID :", "OK", "Cancel", null, 5, Keyboard.Numeric, Preference.GetAppId());

            if (result != null)
            {
                Preference.SetAppId(result.Trim());
                // Version "0" makes loadData treat the next response as a first download for the
                // newly chosen id, so that response's splash screen gets shown.
                Preference.SetLastVersion("0");
                Preference.SetVersionModel(null);
                initData();
            }
            else
            {
                Xamarin.Forms.DependencyService.Get<ICloseApplication>().closeApplication();
            }
        }


        private void initData()
        {
            string version = Preference.GetLastVersion();
            VersionModel data = Preference.GetVersionModel();
            // Being offline only stops startup when no model is cached; with a cached model,
            // startup continues, and if the request fails the cached model is used.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet && data == null)
            {
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The continuation handles the answer once the alert closes; retrying
                    // re-enters initData, which checks connectivity again.
                    DisplayAlert("Erreur de connexion", "Vous devez être connecté pour continuer.\nVoulez-vous réessayer ?", "Oui", "Non").ContinueWith(task =>
                    {
                        if (task.Result)
                        {
                            initData();
                        }
                        else
                        {
                            Xamarin.Forms.DependencyService.Get<ICloseApplication>().closeApplication();
                        }
                    });
                });
                // Stops here, so no density lookup and no request happen until the user retries.
                return;
            }
            else
            {
                initSplashscreen(data);
            }

            // Whole densities 0–5 are mapped below, so a phone with density 3 sends "xhdpi";
            // fractional densities match nothing and are sent as their text.
            string resolution = DeviceDisplay.MainDisplayInfo.Density.ToString();


            Console.WriteLine("resolution: "+resolution);
            // Other platforms and other idioms send the raw density text.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                {
                    if (resolution.Equals("0")) { resolution = "ldpi"; }
                    else if (resolution.Equals("1")) { resolution = "mdpi"; }
                    else if (resolution.Equals("2")) { resolution = "hdpi"; }
                    else if (resolution.Equals("3")) { resolution = "xhdpi"; }
                    else if (resolution.Equals("4")) { resolution = "xxhdpi"; }
                    else if (resolution.Equals("5")) { resolution = "xxxhdpi"; }
                }
                else if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    // Tablets get landscape qualifiers prefixed with sw600dp for the same density
                    // steps.
                    if (resolution == "0") { resolution = "sw600dp-land-ldpi"; }
                    else if (resolution == "1") { resolution = "sw600dp-land-mdpi"; }
                    else if (resolution == "2") { resolution = "sw600dp-land-hdpi"; }
                    else if (resolution == "3") { resolution = "sw600dp-land-xhdpi"; }
                    else if (resolution == "4") { resolution = "sw600dp-land-xxhdpi"; }
                    else if (resolution == "5") { resolution = "sw600dp-land-xxxhdpi"; }
                }
            }

            loadData(resolution, version);
        }


        private void initSplashscreen(VersionModel data)
        {
            // Both cached and freshly loaded models come through here, and nothing is shown unless
            // the model has a splash image.
            if (data != null)
            {
                if (data.splashscreen != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Colors come from the template's hex strings, and the splash image is
                        // cached by its URI for one hour.
                        ActivityIndicator.Color = Color.FromHex(data.template.headerBackground);
                        ActivityIndicator.IsRunning = true;
                        ActivityIndicator.IsVisible = true;
                        imageSplashScreen.BackgroundColor = Color.FromHex(data.template.pageBackground);
                        var image = new UriImageSource { Uri = new Uri(data.splashscreen), CachingEnabled = true, CacheValidity = new TimeSpan(0, 1, 0, 0) };
                        imageSplashScreen.Source = image;
                    });
                }
            }
        }


        private async void loadData(string resolution, string version)
        {
            // Sends the density qualifier and the last stored version; the response body is parsed
            // again with Serialize.FromJson.
            IRestResponse<VersionModel> getResponse = await VersionModelService.GetData(resolution, version);
            if (getResponse.IsSuccessful)
            {
                VersionModel model = Serialize.FromJson(getResponse.Content);

                // Only an "update" status replaces the cache; with any other status, the
                // previously stored JSON and version stay in use.
                if (model.status.Equals("update"))
                {
                    Preference.SetVersionModel(getResponse.Content);
                    // Storing the new version means the next launch sends it instead of "0".
                    Preference.SetLastVersion(model.version.ToString());
                }
                Console.WriteLine("data: "+ model.status);
                Console.WriteLine("splashscreen: " + model.splashscreen);

                // A cached model already set the splash screen in initData; on a first download
                // the fresh model's splash is shown here.
                if (version == "0" && model.splashscreen!=null)
                {
                    initSplashscreen(model);
                }
            }

            // Runs whether or not the request succeeded, and SplashWaitAsync decides from the
            // cache alone.
            Device.BeginInvokeOnMainThread(() =>
            {
                SplashWaitAsync().ConfigureAwait(false);
            });
        }


        async Task SplashWaitAsync()
        {
            VersionModel versionModel = Preference.GetVersionModel();
            // No configuration, downloaded now or before: as offline, try again or close.
            if (versionModel == null)
            {
                if (await DisplayAlert("Erreur de connexion", "Vous devez être connecté pour continuer.\nVoulez-vous réessayer ?", "Oui", "Non"))
                {
                    initData();
                }
                else
                {
                    Xamarin.Forms.DependencyService.Get<ICloseApplication>().closeApplication();
                }
                return;
            }
            // Keeps the splash visible for 1.5 seconds before the home page becomes the app's root
            // page.
            await Task.Delay(1500);
            // The navigation bar takes the same header color used for the loading indicator.
            Application.Current.MainPage = new NavigationPage(new HomePage()) { BarBackgroundColor = Color.FromHex(versionModel.template.headerBackground) };
        }

    }
}
