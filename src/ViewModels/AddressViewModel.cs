/*
 * Presents one wallet address for display and lets the user pick among a currency's addresses.
 * AddressViewModel reads the address, key path, key type and balances from the WalletAddress on
 * each get and looks up the currency's config once at construction. Its commands copy text,
 * refresh the balance through the account, or copy the private key after a confirmation.
 * SelectAddressViewModel wraps each address the account returns for a currency in an
 * AddressViewModel and passes the picked one to the callback its creator supplied.
 */
using System;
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
using Xamarin.Essentials;
using Xamarin.Forms;

namespace brilenix.ViewModels
{
    public class AddressViewModel : BaseViewModel
    {
        private readonly IAccount _account;
        private bool _isUpdating;

        public AddressViewModel(IAccount account, WalletAddress address)
        {
            _account = account;
            WalletAddress = address;
            Config = account.GetCurrency(address.Currency);
            CopyCommand = new Command<string>(async text => await Clipboard.SetTextAsync(text));
            UpdateAddressCommand = new Command(async () => await UpdateAsync());
            ExportKeyCommand = new Command(async () => await ExportKeyAsync());
        }

        public WalletAddress WalletAddress { get; }

        public CurrencyConfig Config { get; }

        public string Address => WalletAddress.Address;

        public string Path => WalletAddress.KeyPath;

        public string Type => WalletAddress.KeyType;

        public decimal Balance => WalletAddress.Balance;

        public decimal AvailableBalance => WalletAddress.Balance;

        /// <summary>
        /// The code of what Balance counts: XTZ for the address of a Tezos token or collectible.
        /// </summary>
        public string CurrencyCode => IsTezosToken ? CurrencyViewModel.TezosCode : Config.Name;

        public string BalanceCode => CurrencyCode;

        public bool IsFreeAddress => _account.IsFreeAddress(WalletAddress);

        public bool IsTezosToken => Config.IsTezosToken || Config.IsCollectible;

        /// <summary>
        /// The amount of the token the address holds; null for a coin's address.
        /// </summary>
        public decimal? TokenBalance => WalletAddress.TokenBalance;

        public string TokenCode => Config.Name;

        /// <summary>
        /// Shows up to eight decimals with no trailing zeros: a TokenBalance of 1.50 with TokenCode
        /// ABC reads "1.5 ABC". A coin address's null TokenBalance leaves only a space and the
        /// code.
        /// </summary>
        public string TokenBalanceString => $"{TokenBalance:0.########} {TokenCode}";

        public bool IsUpdating
        {
            get => _isUpdating;
            set => SetProperty(ref _isUpdating, value);
        }

        public ICommand CopyCommand { get; }

        public ICommand UpdateAddressCommand { get; }

        public ICommand ExportKeyCommand { get; }

        private async Task UpdateAsync()
        {
            IsUpdating = true;
            try
            {
                // The properties all read WalletAddress, so after the account's update
                // OnPropertyChanged(null) has the view reread every one of them.
                await _account.UpdateBalanceAsync(WalletAddress);
                OnPropertyChanged(null);
            }
            finally
            {
                // This sits in finally so the busy flag clears even when the update throws.
                IsUpdating = false;
            }
        }

        private async Task ExportKeyAsync()
        {
            var confirmed = await NavigationService.ConfirmAsync(
                TranslateExtension.GetString("CopyPrivateKeyButton"),
                TranslateExtension.GetString("ExportKeyWarning"),
                TranslateExtension.GetString("CopyButton"),
                TranslateExtension.GetString("CancelButton"));
            // Cancel leaves the clipboard as it was; only confirming copies the private key.
            if (confirmed)
                await Clipboard.SetTextAsync(WalletAddress.PrivateKey);
        }
    }

    /// <summary>
    /// The addresses of a currency; the one picked is handed to whoever opened the list.
    /// </summary>
    public class SelectAddressViewModel : BaseViewModel
    {
        private readonly Action<AddressViewModel> _onSelected;
        private AddressViewModel _selectedAddress;

        public SelectAddressViewModel(IAccount account, CurrencyConfig currency, Action<AddressViewModel> onSelected)
        {
            _onSelected = onSelected;
            // The list is built once, so addresses added to the account later appear only in a new
            // SelectAddressViewModel.
            Addresses = account.GetAddresses(currency.Name).Select(address => new AddressViewModel(account, address)).ToList();
            CopyCommand = new Command<AddressViewModel>(async address => await Clipboard.SetTextAsync(address.Address));
        }

        public IReadOnlyList<AddressViewModel> Addresses { get; }

        public AddressViewModel SelectedAddress
        {
            get => _selectedAddress;
            // After a pick, SelectedAddress reads null again and _onSelected receives the row.
            set => Pick(ref _selectedAddress, value, _onSelected);
        }

        public ICommand CopyCommand { get; }
    }
}
