/*
 * Builds the side menu from the stored version model, either as a web view showing the template's
 * menu HTML or as a list of menu items. The model is read once into a static field, which the
 * nested view model also reads. In the web view, "menu:" links load a page in the detail page and
 * close the menu. Links outside the known domains open in the system browser. "tel:" links open
 * the phone dialer.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SelvaRel.Models.Version;
using SelvaRel.Templates;
using SelvaRel.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelvaRel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePageMaster : ContentPage
	{
		public ListView ListView;
		public static VersionModel versionModel;
		
		public HomePageMaster ()
		{
			InitializeComponent ();
			// This must run before the view model below is built, since its constructor reads this
			// static field.
			versionModel = Preference.GetVersionModel();
			BindingContext = new HomePageMasterViewModel();
			ListView = MenuItemsListView;
			menuBackground.BackgroundColor = Color.FromHex(versionModel.template.menuBackground);
			// Menu HTML of one character or fewer falls through to showing the list instead.
			if (versionModel.template?.menuHtml != null)
			{
				if (versionModel.template?.menuHtml.Length > 1)
				{
					webViewPage.Source = new HtmlWebViewSource { Html = versionModel.template.menuHtml };
					MenuItemsListView.IsVisible = false;
					return;
				}
			}
			webViewPage.IsVisible = false;
			MenuItemsListView.IsVisible = true;
		}

		private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
		{
			// Stripping the prefix passes the dialer just the number, and going back leaves the
			// web view off the tel URL; if the dialer throws, control falls through to the link
			// script below.
			if (e.Url.StartsWith("tel:"))
			{
				try {
					PhoneDialer.Open(e.Url.Replace("tel:", ""));
					
						if (webViewPage.CanGoBack)
						{
							webViewPage.GoBack();	
						}
					return;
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
			(sender as WebView).EvaluateJavaScriptAsync(WebviewTools.LinkScript());
		}
		
		private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
		{
			if (e.Url.StartsWith("menu:"))
			{
				WebViewPage.levelPageNumber = 0;
				// Substring(5) drops the "menu:" prefix, so "menu:42" loads page "42".
				HomePageDetail.current.loadPage(e.Url.Substring(5));
				Console.WriteLine("id: " + e.Url.Substring(5));
				e.Cancel = true;
				HomePage.current.IsPresented = false;
			}
			else if (!Constant.DOMAINS.Any(e.Url.Contains))
			{
				// Cancelling keeps the menu web view on its current page while the link opens
				// externally.
				Browser.OpenAsync(e.Url);
				e.Cancel = true;
				IsBusy = false;
			}
		}
		
		class HomePageMasterViewModel : INotifyPropertyChanged
		{
			public ObservableCollection<HomePageMenuItem> MenuItems { get; set; }
			
			public HomePageMasterViewModel()
			{
				MenuItems = new ObservableCollection<HomePageMenuItem>();
				// Each application bar entry becomes one item, and all items share the template's
				// colors.
				foreach (var element in versionModel.applicationbar)
				{
					MenuItems.Add(new HomePageMenuItem
					{
						Id = element.page_id,
						Title = element.title,
						MenuText = versionModel.template.menuText,
						MenuTextBackground = versionModel.template.menuTextBackground,
						MenuLine = versionModel.template.menuLine,
						MenuTextPressed = versionModel.template.menuTextPressed,
						MenuTextBackgroundPressed = versionModel.template.menuTextBackgroundPressed,
						Image = element.image,
						ImagePressed = element.imagePressed
					});
				}
			}
			
			public event PropertyChangedEventHandler PropertyChanged;
			void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
			{
				if (PropertyChanged == null)
					return;

				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
