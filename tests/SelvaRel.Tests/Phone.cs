using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using Android.OS;
using Microsoft.Extensions.Hosting;
using SelvaRel.Droid;
using SelvaRel.Launcher;
using SelvaRel.Server;
using SelvaRel.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvaRel.Tests
{
    /// <summary>
    /// Starts the app as Android does, against the web service stand-in on a loopback port, with the
    /// given lines as the user's answers to prompts and alerts. App 2 is app 1 with an HTML menu.
    /// </summary>
    static class Phone
    {
        static readonly Lazy<bool> service = new Lazy<bool>(() =>
        {
            var apps = Directory.CreateTempSubdirectory().FullName;
            var sample = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "apps", "1.json"));
            File.WriteAllText(Path.Combine(apps, "1.json"), sample);
            var htmlMenu = JsonNode.Parse(sample);
            htmlMenu["template"]["menuHtml"] = "<a href=\"menu:2\">Contact</a> <a href=\"tel:0102030405\">Appeler</a>";
            File.WriteAllText(Path.Combine(apps, "2.json"), htmlMenu.ToJsonString());

            var app = WebService.Create(new[] { "--urls", "http://127.0.0.1:0" }, apps);
            app.Start();
            HttpClient.DefaultProxy = new WebProxy(app.Urls.First());
            return true;
        });

        public static StringWriter Output { get; private set; }

        /// <summary>Starts the app; device settings, when given, are made after the reset and before the start.</summary>
        public static MainActivity Start(string answers, Action device = null)
        {
            _ = service.Value;
            Preferences.Clear();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            DeviceInfo.Idiom = DeviceIdiom.Phone;
            DeviceDisplay.MainDisplayInfo = new DisplayInfo(3);
            Build.Serial = "unknown";
            Build.VERSION.SdkInt = BuildVersionCodes.O;
            Output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(Output));
            Console.SetIn(new StringReader(answers));
            device?.Invoke();
            return AndroidHost.Start();
        }

        public static HomePage Home(string appId = "1", Action device = null)
        {
            Start(appId + "\n", device);
            RunUntil(() => (Application.Current.MainPage as NavigationPage)?.CurrentPage is HomePage);
            return HomePage.current;
        }

        public static void RunUntil(Func<bool> done)
            => Assert.True(Looper.MainLooper.RunUntil(done, TimeSpan.FromSeconds(20)), "timed out; output:\n" + Output);

        public static WebView WebView(Page page) => page.FindByName<WebView>("WebViewContent");

        public static string Address(Page page) => (WebView(page).Source as UrlWebViewSource)?.Url;

        /// <summary>A link followed in the view, as the renderer reports it; Cancel tells whether it was stopped.</summary>
        public static WebNavigatingEventArgs Follow(WebView view, string url)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, view.Source, url);
            view.SendNavigating(navigating);
            return navigating;
        }

        /// <summary>A tel: link that the view navigated to; true when the view was sent back.</summary>
        public static bool Dial(WebView view, string url)
        {
            var back = false;
            ((IWebViewController)view).CanGoBack = true;
            view.GoBackRequested += (sender, e) => back = true;
            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, url, WebNavigationResult.Success));
            return back;
        }
    }
}
