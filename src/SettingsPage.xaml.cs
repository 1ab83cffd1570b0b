/*
 * Code-behind for a settings page: the constructor builds the compiled XAML and binds it to the
 * injected view model, and a tap handler briefly fades a row.
 */
using Microsoft.Extensions.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brilenix;
using Brilenix.MarketData.Abstract;
using brilenix.ViewModels;
using brilenix.ViewModels.SettingsViewModels;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Beacon.Sdk.Beacon.Permission;

namespace brilenix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage(SettingsViewModel settingsViewModel)
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this view model once it is assigned.
            BindingContext = settingsViewModel;
        }

        /// <summary>
        /// Dims the tapped row for a moment; its command asks whether to delete the wallet.
        /// </summary>
        private async void OnWalletItemTapped(object sender, System.EventArgs e)
        {
            // The direct cast throws if the sender is not a View.
            var row = (View)sender;
            // Each fade takes 100 ms and awaiting keeps the two in order, so the dip and recovery
            // last about 200 ms.
            await row.FadeTo(0.5, 100);
            await row.FadeTo(1, 100);
        }
    }
}
