/*
 * Backs the receive bottom sheet for one currency. It starts on a given address or on the
 * account's free one, and offers copy, share and switching to another address. Switching closes
 * the sheet and pushes the address list. When an address is picked, the code sets it, pops the
 * list and shows a new sheet bound to this same instance, so the label and state carry over.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Brilenix.Core;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;
using brilenix.Services;
using brilenix.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace brilenix.ViewModels
{
    /// <summary>
    /// The receiving address of a currency, with its QR code, copy and share.
    /// </summary>
    public class ReceiveViewModel : BaseViewModel
    {
        /// <summary>
        /// How long the copy button reads as copied before it reverts.
        /// </summary>
        public static readonly TimeSpan CopiedTime = TimeSpan.FromSeconds(1.5);

        private AddressViewModel _selectedAddress;
        private bool _isCopied;
        private bool _isShared;

        /// <summary>
        /// Receives to the given address, or to the currency's free address.
        /// </summary>
        public ReceiveViewModel(IAccount account, CurrencyConfig currency, WalletAddress address = null)
        {
            // GetFreeAddress is called only when no address is passed in.
            _selectedAddress = new AddressViewModel(account, address ?? account.GetFreeAddress(currency.Name));
            ReceivingAddressLabel = string.Format(TranslateExtension.GetString("ReceivingAddressLabel"), currency.Description);
            CopyCommand = new Command(async () => await CopyAsync());
            ShareCommand = new Command(async () => await ShareAsync());
            ShowReceiveAddressesCommand = new Command(async () =>
            {
                await NavigationService.ClosePopupAsync();
                await NavigationService.PushAsync(new SelectAddressPage(new SelectAddressViewModel(account, currency, async picked =>
                {
                    // The picked address replaces SelectedAddress before the sheet reopens.
                    SelectedAddress = picked;
                    await NavigationService.PopAsync();
                    await NavigationService.ShowPopupAsync(new ReceiveBottomSheet { BindingContext = this });
                })));
            });
        }

        public string ReceivingAddressLabel { get; }

        public AddressViewModel SelectedAddress
        {
            get => _selectedAddress;
            set => SetProperty(ref _selectedAddress, value);
        }

        public bool IsCopied
        {
            get => _isCopied;
            set
            {
                // CopyButtonName depends on IsCopied, so it is re-announced when SetProperty
                // reports a change.
                if (SetProperty(ref _isCopied, value))
                    OnPropertyChanged(nameof(CopyButtonName));
            }
        }

        public string CopyButtonName => TranslateExtension.GetString(IsCopied ? "Copied" : "CopyButton");

        public bool IsShared
        {
            get => _isShared;
            set => SetProperty(ref _isShared, value);
        }

        public string MyAddressesButtonName => TranslateExtension.GetString("MyAddresses");

        public ICommand CopyCommand { get; }

        public ICommand ShareCommand { get; }

        public ICommand ShowReceiveAddressesCommand { get; }

        private async Task CopyAsync()
        {
            // Tapping again within 1.5 seconds starts a second delay. Example: taps at 0 s and 1
            // s; the first delay resets IsCopied at 1.5 s, earlier than the second tap's 2.5 s.
            await Clipboard.SetTextAsync(SelectedAddress.Address);
            IsCopied = true;
            await Task.Delay(CopiedTime);
            IsCopied = false;
        }

        private async Task ShareAsync()
        {
            // IsShared stays true while the share request is awaited and is cleared in finally
            // even when sharing throws.
            IsShared = true;
            try
            {
                await Share.RequestAsync(SelectedAddress.Address, ReceivingAddressLabel);
            }
            finally
            {
                IsShared = false;
            }
        }
    }
}
