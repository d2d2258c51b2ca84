/*
 * Builds the app's master-detail home shell from the version model returned by
 * Preference.GetVersionModel. The constructor styles the header from that model, adds one image
 * button per configured header icon, and calls UuidRegistration, which asks the platform
 * INotifications service to register. Each icon click dispatches on the icon's type to the phone
 * dialer, the browser, or the detail page's loader. Selecting a menu item replaces the detail with
 * a new navigation page. The instance and that detail page are kept in static fields, so
 * OpenPageAsync can push a modal page from elsewhere.
 */
using SelvaRel.Models.Version;
using SelvaRel.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelvaRel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : MasterDetailPage
    {
        public static HomePage current;
        /// <summary>
        /// Assigned only in ListView_ItemSelected, so it has a value only after a menu item has
        /// been selected.
        /// </summary>
        public static Page detailPage;
        public HomePage()
        {
            InitializeComponent();
            current = this;
            var settings = Utils.Preference.GetVersionModel();

            gridHeaderBackground.BackgroundColor = Color.FromHex(settings.template.headerBackground);
            imageButtonHeaderMenuLogo.Source = settings.headermenu.image_applicationbar_header;
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            if (settings?.headermenu?.icones != null)
                foreach (VersionModel.Icone icone in settings.headermenu.icones)
                {
                    var imageButton = new ImageButton();
                    imageButton.BackgroundColor = Color.Transparent;
                    imageButton.HorizontalOptions = LayoutOptions.Fill;
                    imageButton.VerticalOptions = LayoutOptions.FillAndExpand;
                    imageButton.Source = icone.image;

                    // Pressed shows the pressed image on a grey background, and Clicked restores
                    // the normal look before acting. Each lambda captures the button and icon of
                    // its own loop pass.
                    imageButton.Pressed += (sender, e) => {
                        imageButton.BackgroundColor = Color.LightSlateGray;
                        imageButton.Source = icone.imagePressed;
                    };

                    imageButton.Clicked += (sender, e) =>
                    {
                        imageButton.Source = icone.image;
                        imageButton.BackgroundColor = Color.Transparent;

                        // An icon with a null type, or a type matching none of the three
                        // constants, only gets its look reset.
                        if (icone.type != null)
                        {
                            if (icone.type == Constant.TYPE_PHONE)
                            {
                                try
                                {
                                    // Any exception from the dialer is caught and ignored, so the
                                    // page stays as it was.
                                    PhoneDialer.Open(icone.content);
                                }
                                catch (ArgumentNullException anEx)
                                {
                                    // Number was null or white space
                                }
                                catch (FeatureNotSupportedException ex)
                                {
                                    // Phone Dialer is not supported on this device.
                                }
                                catch (Exception ex)
                                {
                                    // Other error has occurred.
                                }
                            }
                            else if (icone.type == Constant.TYPE_URL)
                            {
                                Xamarin.Essentials.Browser.OpenAsync(icone.content);
                            }
                            else if (icone.type == Constant.TYPE_PAGE)
                            {
                                // Loads the page named by the icon's content into the detail
                                // page's current instance.
                                HomePageDetail.current.loadPage(icone.content);
                            }
                        }
                    };

                    stackLayoutIcons.Children.Add(imageButton);
                }

            UuidRegistration();
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as HomePageMenuItem;
            if (item == null)
                return;

            // Wrapping the page in a NavigationPage gives it the navigation stack that
            // OpenPageAsync pushes onto.
            var page = new HomePageDetail(item.Id);
            page.Title = item.Title;

            Detail = new NavigationPage(page);
            detailPage = Detail;
            IsPresented = false;

            // Clearing the selection lets the same item be chosen again, because ItemSelected
            // fires only when the selection changes.
            MasterPage.ListView.SelectedItem = null;
        }

        void AnimationView_OnClick(object sender, EventArgs e)
        {
            // Opening the menu plays the animation first, while closing it does not.
            if (IsPresented == false)
            {
                AnimationView.Play();
                IsPresented = true;
                return;
            }

            IsPresented = false;
        }

        private async Task UuidRegistration()
        {
            Xamarin.Forms.DependencyService.Get<SelvaRel.DependencyService.INotifications>().Register();
        }

        public static async Task OpenPageAsync(string url)
        {
            // Depends on detailPage, so a menu item must have been selected before this call.
            HomePage.detailPage.Navigation.PushModalAsync(new DetailPage(url));
        }
    }
}
