/*
 * Shows the app's pages from the stored version model in a WebView, either as inline HTML or as a
 * URL, and decides for each navigation whether to load it in place, open it in the system browser,
 * or push a new DetailPage. The static counter levelPageNumber is shared by every instance: inline
 * loads and in-app navigations raise it, and back presses or an unknown page id lower or reset it.
 * Once the counter passes 1, in-app links become pushed pages. Without internet access, the target
 * URL is kept in url and the retry panel is shown until the retry button reloads it.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelvaRel.DependencyService;
using SelvaRel.Models.Version;
using SelvaRel.Utils;
using SelvaRel.Views;
using Constant = SelvaRel.Utils.Constant;

namespace SelvaRel.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        protected WebView webViewContent;
        protected StackLayout stackLayoutRetry;
        protected Image pageBackground;
        protected StackLayout stackLayoutLoader;
        protected Button buttonRetry;
        protected ActivityIndicator activityIndicator;
        /// <summary>
        /// Read once per instance. The constructor parses its template colours with Color.FromHex.
        /// </summary>
        protected VersionModel versionModel = Preference.GetVersionModel();
        protected string url;
        protected bool isPagePushed = false;
        /// <summary>
        /// Static, so pushed DetailPages and the root page share one count.
        /// </summary>
        public static int levelPageNumber = 0;

        public WebViewPage()
        {
            InitializeComponent();
            webViewContent = WebViewContent;
            stackLayoutRetry = StackLayoutRetry;
            pageBackground = PageBackground;
            stackLayoutLoader = StackLayoutLoader;
            buttonRetry = ButtonRetry;
            activityIndicator = ActivityIndicator;
            activityIndicator.Color = Color.FromHex(versionModel.template.pageLoaderColor);
            pageBackground.BackgroundColor = Color.FromHex(versionModel.template.pageBackground);
            stackLayoutLoader.BackgroundColor = Color.FromHex(versionModel.template.pageBackground);
            buttonRetry.BackgroundColor = Color.FromHex(versionModel.template.menuBackground);
            buttonRetry.TextColor = Color.FromHex(versionModel.template.menuText);
            if (versionModel.template.pageBackgroundImage != null)
            {
                pageBackground.Source = versionModel.template.pageBackgroundImage;
            }
        }

        /// <summary>
        /// If the page's content starts with "http", it is loaded as a URL. Any other content is
        /// rendered as HTML. A page without content loads page.url. An unknown id is treated as a
        /// URL only when the counter is above 1; otherwise nothing loads and IsBusy stays true.
        /// </summary>
        public void loadPage(string Id)
        {
            IsBusy = true;

            VersionModel.Pages page = versionModel.pages.Find(x => x.page_id == Id);

            if (page != null)
            {
                if (page.content != null)
                {
                    if (page.content.StartsWith("http"))
                    {
                        SetWebViewSource(page.content);
                        return;
                    }

                    levelPageNumber++;

                    webViewContent.Source = new HtmlWebViewSource
                    {
                        Html = page.content,
                    };

                    // IsBusy is cleared here directly, not by WebView_Navigated.
                    webViewContent.EvaluateJavaScriptAsync(WebviewTools.LinkScript());
                    IsBusy = false;
                    return;
                }

                SetWebViewSource(page.url);
            }
            else if (levelPageNumber > 1)
            {
                levelPageNumber = 0;
                SetWebViewSource(Id);
            }
        }

        /// <summary>
        /// When offline, the URL is saved for ButtonRetry_Clicked and the retry panel replaces the
        /// load.
        /// </summary>
        protected void SetWebViewSource(string url)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                this.url = url;
                stackLayoutRetry.IsVisible = true;
                return;
            }

            webViewContent.Source = url;
        }

        /// <summary>
        /// For tel: links, the dialer opens with the prefix stripped and the view steps back. Any
        /// exception from that falls through to the normal path. Random.Next excludes its upper
        /// bound, so the busy state lasts a further 1000–1999 ms.
        /// </summary>
        protected async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Url.StartsWith("tel:"))
            {
                try
                {
                    PhoneDialer.Open(e.Url.Replace("tel:", ""));

                    if (webViewContent.CanGoBack)
                    {
                        webViewContent.GoBack();
                    }
                    return;
                }
                catch (ArgumentNullException) { }
                catch (FeatureNotSupportedException) { }
                catch (Exception) { }
            }

            webViewContent.EvaluateJavaScriptAsync(WebviewTools.LinkScript());
            await System.Threading.Tasks.Task.Delay(new Random().Next(1000, 2000));
            IsBusy = false;
        }

        /// <summary>
        /// Example: from a counter of 0, the first in-domain navigation makes it 1 and loads in
        /// place. The next one makes it 2, which is above 1, so it opens as a new DetailPage and is
        /// cancelled here.
        /// </summary>
        protected void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (Xamarin.Essentials.DeviceInfo.Platform.Equals(DevicePlatform.Android))
            {
                IsBusy = true;
            }

            if (!IsAppDomain(e.Url))
            {
                Browser.OpenAsync(e.Url, BrowserLaunchMode.SystemPreferred);
                e.Cancel = true;
                IsBusy = false;
                return;
            }

            levelPageNumber++;

            if (levelPageNumber > 1)
            {
                IsBusy = false;
                (Xamarin.Forms.Application.Current.MainPage as NavigationPage).PushAsync(new DetailPage(e.Url));
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// A host matches a DOMAINS entry exactly or as a subdomain, ignoring case. For example,
        /// "a.example.com" matches "example.com", but "badexample.com" does not because of the
        /// required leading dot. Relative or hostless URLs such as "tel:" return false.
        /// </summary>
        private static bool IsAppDomain(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || string.IsNullOrEmpty(uri.Host))
            {
                return false;
            }

            string host = uri.Host;
            return Constant.DOMAINS.Any(domain =>
                host.Equals(domain, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Web history is used first and lowers the counter. Otherwise, a pushed page pops and sets
        /// the counter to 1, and a root page closes the app. Returning true stops the default back
        /// handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            if (webViewContent.CanGoBack)
            {
                levelPageNumber--;
                webViewContent.GoBack();
            }
            else
            {
                if (isPagePushed)
                {
                    levelPageNumber = 1;
                    Navigation.PopAsync();
                }
                else
                {
                    Xamarin.Forms.DependencyService.Get<ICloseApplication>().closeApplication();
                }
            }
            return true;
        }

        /// <summary>
        /// If the device is still offline, SetWebViewSource shows the panel again.
        /// </summary>
        void ButtonRetry_Clicked(object sender, EventArgs e)
        {
            stackLayoutRetry.IsVisible = false;
            SetWebViewSource(url);
        }
    }
}
