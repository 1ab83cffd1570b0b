/*
 * Composes the main tabs' view models from the shared account, quote provider and Beacon client,
 * each built once in the constructor. It also provides a command that closes the current popup.
 */
using System.Windows.Input;
using Beacon.Sdk;
using Brilenix.MarketData.Abstract;
using Brilenix.Wallet.Abstract;
using brilenix.Services;
using brilenix.ViewModels.ConversionViewModels;
using brilenix.ViewModels.DappsViewModels;
using brilenix.ViewModels.SettingsViewModels;
using Xamarin.Forms;

namespace brilenix.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        public MainViewModel(IAccount account, ICurrencyQuotesProvider quotesProvider, WalletBeaconClient beaconClient)
        {
            // PortfolioViewModel subscribes to balance updates and refreshes at once, so its list
            // is filled when this constructor returns.
            PortfolioViewModel = new PortfolioViewModel(account, quotesProvider);
            ConversionViewModel = new ConversionViewModel(account);
            ConnectDappViewModel = new ConnectDappViewModel(beaconClient);
            SettingsViewModel = new SettingsViewModel(account);
            ClosePopupCommand = new Command(async () => await NavigationService.ClosePopupAsync());
        }

        public PortfolioViewModel PortfolioViewModel { get; }

        public ConversionViewModel ConversionViewModel { get; }

        public ConnectDappViewModel ConnectDappViewModel { get; }

        public SettingsViewModel SettingsViewModel { get; }

        public ICommand ClosePopupCommand { get; }
    }
}
