/*
 * Exercises the home screen, its two menu styles, page web views, link routing and back navigation
 * by starting the app through the Phone helper and then sending presses, clicks, link follows and
 * back presses to views found by name. Actions that leave the app, dialling and opening the
 * browser, are checked as text lines in Phone.Output. HomePageDetail.current is read as the detail
 * page currently shown, and Phone.Address as the address its web view holds. Work that completes
 * after the triggering call returns is awaited with Phone.RunUntil.
 */
using System.Linq;
using System.Threading.Tasks;
using Lottie.Forms;
using SelvaRel.Utils;
using SelvaRel.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace SelvaRel.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Address the first menu item loads, both from the page test and after a successful retry.
        /// </summary>
        const string Home = "http://www.selvarel.example/accueil";
        /// <summary>
        /// Address of the third menu item, also reached through one of the header icons.
        /// </summary>
        const string Plan = "http://www.jallavio.example/plan";
        /// <summary>
        /// Outside the app's domain, so following it goes to the browser.
        /// </summary>
        const string Partner = "https://www.partenaire.example/";

        /// <summary>
        /// Read afresh on each use, so every Contains check sees all lines written up to that
        /// moment.
        /// </summary>
        static string Output => Phone.Output.ToString();

        [Fact]
        public void TheHomeHeaderShowsTheConfigurationAndItsIconsDialBrowseAndLoadAPage()
        {
            var home = Phone.Home();

            Assert.Equal(Color.FromHex("#1B5E20"), home.FindByName<Grid>("gridHeaderBackground").BackgroundColor);
            var logo = (UriImageSource)home.FindByName<ImageButton>("imageButtonHeaderMenuLogo").Source;
            Assert.Equal("http://espaceclient.selvarel.example/images/xhdpi/header.png", logo.Uri.ToString());

            // Each icon gets both a press and a click, so whichever of the two events it acts on
            // is raised before the checks below.
            foreach (ImageButton icon in home.FindByName<StackLayout>("stackLayoutIcons").Children)
            {
                icon.SendPressed();
                icon.SendClicked();
            }
            Assert.Contains("Dialer: 0102030405", Output);
            Assert.Contains("Browser: " + Partner, Output);
            // One icon loads a page in place instead of leaving the app: the current detail page
            // now holds the plan address.
            Assert.Equal(Plan, Phone.Address(HomePageDetail.current));
        }

        [Fact]
        public void TheListMenuOpensAPageTitledWithItsItemAndTheHamburgerOpensAndClosesIt()
        {
            var home = Phone.Home();
            var menu = (HomePageMaster)home.Master;
            var items = menu.ListView.ItemsSource.Cast<HomePageMenuItem>().ToList();
            // Menu order matters: items[1] below is the Contact entry.
            Assert.Equal(new[] { "Accueil", "Contact", "Plan" }, items.Select(item => item.Title));

            var hamburger = home.FindByName<AnimationView>("AnimationView");
            // A single click both opens the menu and starts the hamburger animation.
            hamburger.SendClick();
            Assert.True(home.IsPresented);
            Assert.True(hamburger.IsPlaying);

            // Choosing an item shows its page, closes the menu and sets SelectedItem back to null.
            menu.ListView.SelectedItem = items[1];
            var page = (HomePageDetail)((NavigationPage)home.Detail).CurrentPage;
            Assert.Equal("Contact", page.Title);
            // The Contact page is inline HTML whose heading is the item title, not a web address.
            Assert.StartsWith("<h1>Contact</h1>", ((HtmlWebViewSource)Phone.WebView(page).Source).Html);
            Assert.False(home.IsPresented);
            Assert.Null(menu.ListView.SelectedItem);

            // Two clicks open and then close the menu again, ending with it hidden.
            hamburger.SendClick();
            hamburger.SendClick();
            Assert.False(home.IsPresented);
        }

        [Fact]
        public void TheHtmlMenuLoadsMenuPagesInTheHomePageDialsAndSendsOtherDomainsToTheBrowser()
        {
            // With configuration "2" the menu is an HTML page in the master web view and the list
            // view is hidden.
            var home = Phone.Home("2");
            var menu = home.Master.FindByName<WebView>("webViewPage");
            Assert.Contains("menu:2", ((HtmlWebViewSource)menu.Source).Html);
            Assert.False(((HomePageMaster)home.Master).ListView.IsVisible);

            home.IsPresented = true;
            // A menu: link is cancelled as web navigation; instead the numbered page loads in the
            // home detail and the menu closes, so menu:3 gives the plan address.
            Assert.True(Phone.Follow(menu, "menu:3").Cancel);
            Assert.False(home.IsPresented);
            Assert.Equal(Plan, Phone.Address(HomePageDetail.current));

            Assert.True(Phone.Dial(menu, "tel:0102030405"));
            Assert.Contains("Dialer: 0102030405", Output);

            Assert.True(Phone.Follow(menu, Partner).Cancel);
            Assert.Contains("Browser: " + Partner, Output);
            // A link on the app's own domain is not cancelled and loads inside the menu view
            // itself.
            Assert.False(Phone.Follow(menu, "http://www.selvarel.example/actu").Cancel);
        }

        [Fact]
        public void PagesShowHttpContentInlineHtmlWithTheLinkScriptOrTheirUrl()
        {
            var home = Phone.Home("2");
            var page = HomePageDetail.current;
            var view = Phone.WebView(page);
            var menu = home.Master.FindByName<WebView>("webViewPage");
            Assert.Equal(Home, Phone.Address(page));

            // Holds the last script the page view asked to evaluate.
            string script = null;
            ((IWebViewController)view).EvaluateJavaScriptRequested += evaluated => Task.FromResult(script = evaluated);
            // After a load the loader stays a moment, without holding the main thread.
            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, Home, WebNavigationResult.Success));
            // Busy right after the navigated event, which means the loader is still showing.
            Assert.True(page.IsBusy);
            Phone.RunUntil(() => !page.IsBusy);
            // The link script is injected only after the loader has gone.
            Assert.Equal(WebviewTools.LinkScript(), script);
            script = null;
            // Loading inline HTML injects the link script too, with no navigated event sent here.
            Phone.Follow(menu, "menu:2");
            Assert.StartsWith("<h1>Contact</h1>", ((HtmlWebViewSource)view.Source).Html);
            Assert.Equal(WebviewTools.LinkScript(), script);

            Phone.Follow(menu, "menu:3");
            Assert.Equal(Plan, Phone.Address(page));

            // At the first level an id that is no page loads nothing.
            Phone.Follow(menu, "menu:http://www.selvarel.example/autre");
            // The unknown id leaves the plan address in place.
            Assert.Equal(Plan, Phone.Address(page));
        }

        [Fact]
        public void LinksLoadInPlaceThenPushDetailPagesOtherDomainsGoToTheBrowserAndTelDials()
        {
            Phone.Home();
            var view = Phone.WebView(HomePageDetail.current);

            // The first link followed from a page loads in place.
            Assert.False(Phone.Follow(view, "http://www.selvarel.example/actu").Cancel);
            // The next link is cancelled and opens as a pushed DetailPage, which RunUntil waits
            // for because the push finishes later.
            Assert.True(Phone.Follow(view, "http://blog.selvarel.example/actu/1").Cancel);
            var navigation = (NavigationPage)Application.Current.MainPage;
            Phone.RunUntil(() => navigation.CurrentPage is DetailPage);
            var detail = navigation.CurrentPage;
            // A pushed page carries its own row of three header icons.
            Assert.Equal(3, detail.FindByName<StackLayout>("stackLayoutIcons").Children.Count);
            Assert.Equal("http://blog.selvarel.example/actu/1", Phone.Address(detail));

            // notselvarel.example ends with the app's domain name yet counts as another domain, so
            // the check is not a bare text suffix match.
            Assert.True(Phone.Follow(Phone.WebView(detail), "http://notselvarel.example/").Cancel);
            Assert.Contains("Browser: http://notselvarel.example/", Output);
            Assert.True(Phone.Dial(Phone.WebView(detail), "tel:0607080910"));
            Assert.Contains("Dialer: 0607080910", Output);
        }

        [Fact]
        public void BackGoesBackInThePageThenPopsThePushedPageThenClosesTheApp()
        {
            Phone.Home();
            // The Android activity is kept to see whether a back press ends the app.
            var activity = (Android.App.Activity)Forms.Context;
            var view = Phone.WebView(HomePageDetail.current);
            Phone.Follow(view, "http://www.selvarel.example/actu");
            Phone.Follow(view, "http://www.selvarel.example/actu/1");
            var navigation = (NavigationPage)Application.Current.MainPage;
            Phone.RunUntil(() => navigation.CurrentPage is DetailPage);

            var detailView = Phone.WebView(navigation.CurrentPage);
            var wentBack = false;
            detailView.GoBackRequested += (sender, e) => wentBack = true;
            ((IWebViewController)detailView).CanGoBack = true;
            // While the web view can go back, back steps back inside it and the pushed page stays
            // on top.
            navigation.SendBackButtonPressed();
            Assert.True(wentBack);
            Assert.IsType<DetailPage>(navigation.CurrentPage);

            ((IWebViewController)detailView).CanGoBack = false;
            // Once the web view cannot go back, back pops to the home page without ending the app.
            navigation.SendBackButtonPressed();
            Phone.RunUntil(() => navigation.CurrentPage is HomePage);
            Assert.False(activity.IsFinishing);

            // On the home page, back finishes the activity.
            navigation.SendBackButtonPressed();
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public void AnOfflinePageShowsTheRetryPanelAndRetryLoadsItOnceConnected()
        {
            var home = Phone.Home();
            var menu = (HomePageMaster)home.Master;
            // Connectivity is cut before the item is chosen, so the page never starts loading.
            Connectivity.NetworkAccess = NetworkAccess.None;
            menu.ListView.SelectedItem = menu.ListView.ItemsSource.Cast<HomePageMenuItem>().First();
            var page = HomePageDetail.current;
            var retry = page.FindByName<StackLayout>("StackLayoutRetry");
            Assert.True(retry.IsVisible);
            // No address is loaded while offline.
            Assert.Null(Phone.Address(page));

            Connectivity.NetworkAccess = NetworkAccess.Internet;
            // Retry after reconnecting hides the panel and loads the item's address.
            page.FindByName<Button>("ButtonRetry").SendClicked();
            Assert.False(retry.IsVisible);
            Assert.Equal(Home, Phone.Address(page));
        }
    }
}
