using System.Threading.Tasks;
using System.Windows.Input;
using Brilenix.Core;
using Brilenix.MarketData.Abstract;
using Brilenix.Wallet.Abstract;
using Brilenix.Wallet.Tzip12;
using brilenix.Services;
using brilenix.ViewModels.CollectiblesViewModels;
using brilenix.Views;
using brilenix.Views.Collectibles;
using Xamarin.Forms;

namespace brilenix.ViewModels.CurrencyViewModels
{
    /// <summary>
    /// A portfolio row: a coin, or a collectible that the wallet shows.
    /// </summary>
    public class CurrencyViewModel : BaseViewModel
    {
        public const string TezosCode = "XTZ";

        protected readonly IAccount _account;
        private readonly ICurrencyQuotesProvider _quotesProvider;

        public CurrencyViewModel(IAccount account, CurrencyConfig currency, ICurrencyQuotesProvider quotesProvider)
        {
            _account = account;
            _quotesProvider = quotesProvider;
            Currency = currency;
            ShowCurrencyActionBottomSheet = new Command(async () => await NavigationService.ShowPopupAsync(
                currency.Name == TezosCode
                    ? new DelegationActionBottomSheet(new DelegationViewModel(account))
                    : new ReceiveBottomSheet { BindingContext = new ReceiveViewModel(account, currency) }));
        }

        public CurrencyConfig Currency { get; }

        public string CurrencyCode => Currency.Name;

        public string CurrencyName => Currency.Name;

        public decimal CurrentQuote { get; private set; }

        /// <summary>
        /// The change of the quote over the last day, as a fraction.
        /// </summary>
        public decimal DailyChangePercent { get; private set; }

        public decimal TotalAmount { get; private set; }

        public decimal AvailableAmountInBase => TotalAmount * CurrentQuote;

        public ICommand ShowCurrencyActionBottomSheet { get; }

        /// <summary>
        /// Reads the amount from the account and the quote from the market again.
        /// </summary>
        public void Update()
        {
            var quote = _quotesProvider.GetQuote(Currency.Name);
            CurrentQuote = quote?.Price ?? 0;
            DailyChangePercent = quote?.DailyChange ?? 0;
            TotalAmount = _account.GetBalance(Currency.Name);
            OnPropertyChanged(null);
        }

        /// <summary>
        /// A collectible opens its page; a coin opens its addresses, and the one picked opens its
        /// details.
        /// </summary>
        public virtual Task OpenAsync()
        {
            if (Currency.IsCollectible)
            {
                var token = new Token { Name = Currency.Description, Symbol = Currency.Name };
                return NavigationService.PushAsync(new NftPage { BindingContext = new NftViewModel(token) });
            }

            return NavigationService.PushAsync(new SelectAddressPage(new SelectAddressViewModel(
                _account,
                Currency,
                async address => await NavigationService.PushAsync(new AddressInfoPage(address)))));
        }
    }
}
