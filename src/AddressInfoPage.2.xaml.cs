using Brilenix.Client.Common;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using brilenix.Common;
using brilenix.ViewModel;
using brilenix.ViewModels;
using Brilenix.Wallet;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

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
