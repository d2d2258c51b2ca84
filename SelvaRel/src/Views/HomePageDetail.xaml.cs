/*
 * Builds a web-view home detail page: both constructors run init, mark the page as not pushed at
 * level zero, then show either the first page content of versionModel or the page loaded by Id.
 */
using SelvaRel.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace SelvaRel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageDetail : SelvaRel.Templates.WebViewPage
    {
        /// <summary>
        /// Set in init, so it refers to the most recently constructed instance.
        /// </summary>
        public static HomePageDetail current;

        public HomePageDetail()
        {
            init();
            isPagePushed = false;
            levelPageNumber = 0;
            SetWebViewSource(versionModel.pages[0].content);

        }


        public HomePageDetail(string Id)
        {
            init();
            isPagePushed = false;
            levelPageNumber = 0;
            loadPage(Id);

        }

        private void init()
        {
            // Must run before any page state is set, since it builds the XAML content.
            InitializeComponent();
            current = this;

            BindingContext = this;
            IsBusy = true;

        }

        
    }
}
