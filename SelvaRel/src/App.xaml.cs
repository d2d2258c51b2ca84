/*
 * Shared Forms application: it loads its XAML resources, then shows MainPage first.
 */
using SelvaRel.Views;
using Xamarin.Forms;

namespace SelvaRel
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();
        }
    }
}
