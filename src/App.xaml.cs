/*
 * Builds the application's root page from configuration. It first merges a style dictionary chosen
 * by screen width. It then opens the account from the wallet file and hands it, with quote and
 * dapp clients, to one MainViewModel, whose child view models feed the four tabs. All three
 * servers are given the same network file. Once the tabs exist, a test network wallet shows a
 * popup, and the portfolio restore starts without being awaited.
 */
using Beacon.Sdk;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;
using brilenix.Styles;
using brilenix.ViewModels;
using brilenix.Views;
using brilenix.Views.CreateSwap;
using brilenix.Views.Dapps;
using brilenix.Views.Popup;
using Microsoft.Extensions.Configuration;
using Rg.Plugins.Popup.Services;
using Servers;
using Xamarin.CommunityToolkit.Initializer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace brilenix
{
    public partial class App : Application
    {
        /// <summary>
        /// Opens the wallet file named by "WalletFile"; the stand-in servers keep their state in the
        /// network file named by "NetworkFile".
        /// </summary>
        public App(IConfiguration configuration)
        {
            InitializeComponent();
            // Width is in scaled units: a 320-wide screen gets SmallDevicesStyle, while 360 and
            // wider get GeneralDevicesStyle. This runs before any page is built, so the styles are
            // in place when pages look them up.
            Resources.MergedDictionaries.Add(Device.Info.ScaledScreenSize.Width < 360
                ? new SmallDevicesStyle()
                : (ResourceDictionary)new GeneralDevicesStyle());

            new XCTInitCaller().CallInit();

            var networkFile = configuration["NetworkFile"];
            // The account and the three servers share one network file, so each sees the state the
            // others leave in it.
            Account = new Account(configuration["WalletFile"], new BlockchainServer(networkFile));
            var mainViewModel = new MainViewModel(Account, new QuotesServer(networkFile), new WalletBeaconClient(networkFile));

            MainPage = new TabbedPage
            {
                BarBackgroundColor = (Color)Resources["TabBarBackgroundColor"],
                SelectedTabColor = (Color)Resources["SelectedTabColor"],
                UnselectedTabColor = (Color)Resources["UnselectedTabColor"],
                Children =
                {
                    Tab(new Portfolio(mainViewModel.PortfolioViewModel), "PortfolioPageTitle"),
                    Tab(new ExchangePage(mainViewModel.ConversionViewModel), "ExchangePageTitle"),
                    Tab(new ConnectDappPage(mainViewModel.ConnectDappViewModel), "DappsPageTitle"),
                    Tab(new SettingsPage(mainViewModel.SettingsViewModel), "SettingsPageTitle")
                }
            };

            // Pushed after MainPage is set, so the popup appears over the tabs.
            if (Account.Network == Network.TestNet)
                PopupNavigation.Instance.PushAsync(new TestNetWalletPopup(mainViewModel));

            // Not awaited, so the constructor returns at once and the portfolio fills in when the
            // restore completes.
            _ = mainViewModel.PortfolioViewModel.RestoreAsync();
        }

        public IAccount Account { get; }

        /// <summary>
        /// Each tab is wrapped in its own NavigationPage so that pages can be pushed within that
        /// tab; the title is the translated string for titleKey.
        /// </summary>
        private static NavigationPage Tab(Page page, string titleKey) =>
            new NavigationPage(page) { Title = TranslateExtension.GetString(titleKey) };
    }
}
