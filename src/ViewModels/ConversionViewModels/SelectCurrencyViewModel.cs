/*
 * Drives choosing the currencies of a swap, either the side sent from or the side received to.
 * SelectCurrencyViewModel builds one SelectCurrencyViewModelItem per currency; each item starts
 * with a default address and all of the currency's outputs, and can later be given another address
 * or set of outputs. Picking a currency on the From side opens an output or address picker, and on
 * the To side opens the receive sheet for the item's address. Output choices return through the
 * OutputsConfirmed message, address choices through the callback given to SelectAddressViewModel,
 * and both navigate back to this page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Brilenix.Core;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;
using brilenix.Services;
using brilenix.ViewModels.CurrencyViewModels;
using brilenix.Views;
using Xamarin.Forms;

namespace brilenix.ViewModels.ConversionViewModels
{
    public enum SelectCurrencyType
    {
        From,
        To
    }

    /// <summary>
    /// A currency with what is chosen for it: the outputs or the address to send from, or the
    /// address to receive to.
    /// </summary>
    public class SelectCurrencyViewModelItem : BaseViewModel
    {
        private readonly IAccount _account;

        public SelectCurrencyViewModelItem(IAccount account, CurrencyViewModel currencyViewModel, SelectCurrencyType type)
        {
            _account = account;
            CurrencyViewModel = currencyViewModel;
            SendsFromOutputs = type == SelectCurrencyType.From && currencyViewModel.Currency.IsBitcoinBased;
            var addresses = account.GetAddresses(currencyViewModel.Currency.Name);
            // To preselects the account's free address. From takes the address with the largest
            // token balance, or coin balance where there is no token balance, and gets null when
            // the currency has no addresses.
            Address = type == SelectCurrencyType.To
                ? account.GetFreeAddress(currencyViewModel.Currency.Name)
                : addresses.OrderByDescending(address => address.TokenBalance ?? address.Balance).FirstOrDefault();
            // Every output of the currency counts until the user chooses, so a Bitcoin-based From
            // item starts with all of them.
            Outputs = account.GetOutputs(currencyViewModel.Currency.Name).ToList();
        }

        public CurrencyViewModel CurrencyViewModel { get; }

        /// <summary>
        /// Sending from a Bitcoin-based currency chooses outputs rather than an address.
        /// </summary>
        public bool SendsFromOutputs { get; }

        public WalletAddress Address { get; private set; }

        public IReadOnlyList<BitcoinOutput> Outputs { get; private set; }

        public string SelectedAddressDescription => SendsFromOutputs
            ? string.Format(TranslateExtension.GetString("OutputsCount"), Outputs.Count)
            : Shorten(Address?.Address);

        /// <summary>
        /// Uses the token balance first, then the coin balance, then 0 when no address is chosen.
        /// </summary>
        public decimal SelectedBalance => SendsFromOutputs
            ? Outputs.Sum(output => output.Value)
            : Address?.TokenBalance ?? Address?.Balance ?? 0;

        public bool IsNew => !SendsFromOutputs && Address != null && _account.IsFreeAddress(Address);

        public void Select(WalletAddress address)
        {
            Address = address;
            // A null name raises a change for every property, since the description, balance and
            // IsNew all depend on Address.
            OnPropertyChanged(null);
        }

        public void Select(IReadOnlyList<BitcoinOutput> outputs)
        {
            Outputs = outputs;
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Addresses of up to 12 characters stay whole; longer ones keep four characters at each
        /// end, so a 34-character address shows as 4 characters, the dots, then 4 characters.
        /// </summary>
        private static string Shorten(string address) =>
            address == null || address.Length <= 12 ? address : address.Substring(0, 4) + "···" + address.Substring(address.Length - 4);
    }

    /// <summary>
    /// The currencies to send from (From) or to receive to (To).
    /// </summary>
    public class SelectCurrencyViewModel : BaseViewModel
    {
        private readonly IAccount _account;
        private SelectCurrencyViewModelItem _selectedCurrency;

        public SelectCurrencyViewModel(IAccount account, IEnumerable<CurrencyViewModel> currencies, SelectCurrencyType type)
        {
            _account = account;
            Type = type;
            Currencies = currencies.Select(currency => new SelectCurrencyViewModelItem(account, currency, type)).ToList();
            ChangeAddressesCommand = new Command<SelectCurrencyViewModelItem>(async item => await ChangeAddressesAsync(item));
            // Any AvailableOutputsViewModel confirming outputs reaches this handler, and the
            // currency is matched against the items in OnOutputsConfirmedAsync.
            MessagingCenter.Subscribe<object, (CurrencyConfig Currency, List<BitcoinOutput> Outputs)>(
                this,
                AvailableOutputsViewModel.OutputsConfirmedMessage,
                async (sender, selection) => await OnOutputsConfirmedAsync(selection.Currency, selection.Outputs));
        }

        public SelectCurrencyType Type { get; }

        public IReadOnlyList<SelectCurrencyViewModelItem> Currencies { get; }

        public SelectCurrencyViewModelItem SelectedCurrency
        {
            get => _selectedCurrency;
            set => Pick(ref _selectedCurrency, value, item =>
            {
                if (Type == SelectCurrencyType.From)
                    ChangeAddressesAsync(item);
                else
                    NavigationService.ShowPopupAsync(new ReceiveBottomSheet
                    {
                        BindingContext = new ReceiveViewModel(_account, item.CurrencyViewModel.Currency, item.Address)
                    });
            });
        }

        public ICommand ChangeAddressesCommand { get; }

        private Task ChangeAddressesAsync(SelectCurrencyViewModelItem item)
        {
            var currency = item.CurrencyViewModel.Currency;
            if (item.SendsFromOutputs)
                return NavigationService.PushAsync(new SelectOutputsPage(new SelectOutputsViewModel(_account, currency, item.Outputs)));

            return NavigationService.PushAsync(new SelectAddressPage(new SelectAddressViewModel(_account, currency, async address =>
            {
                item.Select(address.WalletAddress);
                // Returning to this page closes the address picker once the choice is stored on
                // the item.
                await NavigationService.PopToAsync(this);
            })));
        }

        private Task OnOutputsConfirmedAsync(CurrencyConfig currency, List<BitcoinOutput> outputs)
        {
            // A message for a currency not in this list, or one arriving on the To side, is
            // ignored without navigating.
            var item = Currencies.FirstOrDefault(i => i.CurrencyViewModel.Currency == currency);
            if (Type != SelectCurrencyType.From || item == null)
                return Task.CompletedTask;

            item.Select(outputs);
            return NavigationService.PopToAsync(this);
        }
    }
}
