/*
 * Builds the page's controls from its markup by calling InitializeComponent when the page is
 * created without arguments.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using brilenix.ViewModels;
using Brilenix.Wallet;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressInfoPage : ContentPage
    {
        public AddressInfoPage()
        {
            InitializeComponent();
        }
    }
}
