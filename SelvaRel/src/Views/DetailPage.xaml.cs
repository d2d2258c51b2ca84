/*
 * Builds a detail page whose header colour, logo and icon buttons come from the version model
 * stored in preferences, then loads the page for the given Id. Each configured icon becomes a
 * button that shows its pressed image while held and, on click, dials a number, opens a URL in the
 * browser or loads a page inside the app, depending on the icon's type.
 */
using SelvaRel.Templates;
using SelvaRel.Utils;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SelvaRel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : WebViewPage
	{
		/// <summary>
		/// Id is handed unchanged to loadPage at the end and defaults to null.
		/// </summary>
		public DetailPage (string Id = null)
		{
			InitializeComponent ();
            // Binding to the page itself lets the XAML bindings resolve against this page's own
            // properties.
            this.BindingContext = this;

            var versionModel = Preference.GetVersionModel();
            gridHeaderBackground.BackgroundColor = Color.FromHex(versionModel.template.headerBackground);

            imageButtonHeaderMenuLogo.Source = versionModel.headermenu.image_applicationbar_header;

            if (versionModel?.headermenu?.icones != null)
            {
                // Buttons are appended to stackLayoutIcons in the order of the icons list.
                foreach(var icone in versionModel.headermenu.icones)
                {
                    var imageButton = new ImageButton
                    {
                        BackgroundColor = Color.Transparent,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Source = icone.image
                    };

                    // Pressed gives visual feedback with a grey background and the pressed image,
                    // and Clicked puts both back.
                    imageButton.Pressed += (sender, e) =>
                    {
                        imageButton.BackgroundColor = Color.LightSlateGray;
                        imageButton.Source = icone.imagePressed;
                    };

                    imageButton.Clicked += (sender, e) =>
                    {
                        imageButton.Source = icone.image;
                        imageButton.BackgroundColor = Color.Transparent;

                        // An icon whose type is null or matches none of the three constants only
                        // gets its look restored.
                        if (icone.type != null)
                        {
                            if (icone.type == Constant.TYPE_PHONE)
                            {
                                try
                                {
                                    // A failed dial is caught and ignored, so the page stays as it
                                    // was.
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
                                Browser.OpenAsync(icone.content);
                            }
                            else if (icone.type == Constant.TYPE_PAGE)
                            {
                                // Loads the page inside the app through HomePageDetail.current rather
                                // than opening it in the browser.
                                HomePageDetail.current.loadPage(icone.content);
                            }
                        }
                    };

                    stackLayoutIcons.Children.Add(imageButton);
                }
            }

            // The flag is set before loadPage, so it is already true when that call runs.
            isPagePushed = true;
            loadPage(Id);
        }
	}
}
