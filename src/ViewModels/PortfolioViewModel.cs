/*
 * Keeps the portfolio list in step with the account. Refresh runs at construction, on every
 * BalanceUpdated event and after collectibles are managed. It edits UserCurrencies in place,
 * removing, inserting and updating rows, and then announces the new base-currency total. Selecting
 * a row opens it, Send and Receive open currency selection over the rows that are not
 * collectibles, and RestoreAsync shows the restoring bar while balances are fetched.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Brilenix.Core;
using Brilenix.MarketData.Abstract;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;
using brilenix.Services;
using brilenix.ViewModels.ConversionViewModels;
using brilenix.ViewModels.CurrencyViewModels;
using brilenix.Views.Collectibles;
using brilenix.Views.CreateSwap;
using Xamarin.Forms;

namespace brilenix.ViewModels
{
    public class PortfolioViewModel : BaseViewModel
    {
        private readonly IAccount _account;
        private readonly ICurrencyQuotesProvider _quotesProvider;
        private CurrencyViewModel _selectedCurrency;
        private bool _isRestoring;

        public PortfolioViewModel(IAccount account, ICurrencyQuotesProvider quotesProvider)
        {
            _account = account;
            _quotesProvider = quotesProvider;
            account.BalanceUpdated += (sender, args) => Refresh();
            Refresh();

            SendCommand = new Command(async () => await OpenSelectCurrencyAsync(SelectCurrencyType.From));
            ReceiveCommand = new Command(async () => await OpenSelectCurrencyAsync(SelectCurrencyType.To));
            ExchangeCommand = new Command(() => NavigationService.SelectTab(1));
            ManageAssetsCommand = new Command(async () => await NavigationService.ShowPopupAsync(
                new ManageCollectiblesBottomSheet(new CollectiblesViewModel(account, Refresh))));
            ShowAvailableAmountCommand = new Command(async () => await NavigationService.AlertAsync(
                TranslateExtension.GetString("AvailableBalance"),
                TranslateExtension.GetString("AvailableBalanceExplanation"),
                TranslateExtension.GetString("OkButton")));
            HideRestoringCommand = new Command(() => IsRestoring = false);
        }

        public ObservableCollection<CurrencyViewModel> UserCurrencies { get; } = new ObservableCollection<CurrencyViewModel>();

        /// <summary>
        /// Sums each row's amount times its quote, so a row without a quote counts as zero.
        /// </summary>
        public decimal AvailableAmountInBase => UserCurrencies.Sum(currency => currency.AvailableAmountInBase);

        public CurrencyViewModel SelectedCurrency
        {
            get => _selectedCurrency;
            set => Pick(ref _selectedCurrency, value, currency => currency.OpenAsync());
        }

        public bool IsRestoring
        {
            get => _isRestoring;
            set => SetProperty(ref _isRestoring, value);
        }

        public ICommand SendCommand { get; }

        public ICommand ReceiveCommand { get; }

        public ICommand ExchangeCommand { get; }

        public ICommand ManageAssetsCommand { get; }

        public ICommand ShowAvailableAmountCommand { get; }

        public ICommand HideRestoringCommand { get; }

        /// <summary>
        /// Refreshes the balances of all the wallet's addresses; the restoring bar shows meanwhile.
        /// </summary>
        public async Task RestoreAsync()
        {
            // The finally block clears the bar even when the update throws; the exception still
            // reaches the caller.
            IsRestoring = true;
            try
            {
                await _account.UpdateBalancesAsync();
            }
            finally
            {
                IsRestoring = false;
            }
        }

        /// <summary>
        /// Lists the wallet's coins, tokens and shown collectibles, with their amounts and quotes.
        /// </summary>
        private void Refresh()
        {
            // Collectibles appear only when the account marks them as shown, while coins and
            // tokens always appear, in the account's order.
            var shown = _account.Currencies
                .Where(currency => !currency.IsCollectible || _account.IsCollectibleShown(currency.Name))
                .ToList();

            // ToList copies the rows first, because removing from the collection while enumerating
            // it would throw.
            foreach (var row in UserCurrencies.Where(row => !shown.Contains(row.Currency)).ToList())
                UserCurrencies.Remove(row);

            for (var i = 0; i < shown.Count; i++)
            {
                // Compares position by position and inserts a new row wherever the entry differs.
                // Example: rows [A, C] and shown [A, B, C]. At i=0 they match, at i=1 the row is C
                // so B is inserted there, and at i=2 C matches.
                if (i >= UserCurrencies.Count || UserCurrencies[i].Currency != shown[i])
                    UserCurrencies.Insert(i, CreateRow(shown[i]));
            }

            // Every row rereads its quote and balance, including rows kept from before.
            foreach (var row in UserCurrencies)
                row.Update();

            OnPropertyChanged(nameof(AvailableAmountInBase));
        }

        /// <summary>
        /// Tezos tokens get the token row; everything else, collectibles included, gets the base
        /// row.
        /// </summary>
        private CurrencyViewModel CreateRow(CurrencyConfig currency) => currency.IsTezosToken
            ? new TokenViewModel(_account, currency, _quotesProvider)
            : new CurrencyViewModel(_account, currency, _quotesProvider);

        private Task OpenSelectCurrencyAsync(SelectCurrencyType type) =>
            NavigationService.PushAsync(new SelectCurrencyPage(new SelectCurrencyViewModel(
                _account,
                UserCurrencies.Where(currency => !currency.Currency.IsCollectible),
                type)));
    }
}
