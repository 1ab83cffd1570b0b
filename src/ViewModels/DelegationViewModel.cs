/*
 * Manages delegation for the account's Tezos address with the largest balance, which is picked
 * once in the constructor. The current baker loads in the background on creation. Changing the
 * baker offers the blockchain's bakers in an action sheet, while undelegating passes a null baker.
 * Both paths go through DelegateAsync, which sets Baker only on success and then shows a
 * completion popup with either a success text or the exception's message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Brilenix.Blockchain;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;
using brilenix.Services;
using brilenix.ViewModels.CurrencyViewModels;
using brilenix.Views.Popup;
using Xamarin.Forms;

namespace brilenix.ViewModels
{
    /// <summary>
    /// Delegation of the wallet's Tezos address that holds the most.
    /// </summary>
    public class DelegationViewModel : BaseViewModel
    {
        private readonly IBlockchainApi _blockchain;
        private readonly WalletAddress _address;
        private Baker _baker;

        public DelegationViewModel(IAccount account)
        {
            _blockchain = account.Blockchain;
            // First throws when the account has no Tezos address, so the view model cannot be
            // built without one.
            _address = account.GetAddresses(CurrencyViewModel.TezosCode).OrderByDescending(address => address.Balance).First();
            ChangeBakerCommand = new Command(async () => await ChangeBakerAsync());
            UndelegateCommand = new Command(async () => await DelegateAsync(null));
            CloseBottomSheetCommand = new Command(async () => await NavigationService.ClosePopupAsync());
            // The constructor returns before the baker arrives, and Baker raises its change once
            // the lookup finishes.
            LoadBakerAsync();
        }

        /// <summary>
        /// The baker the address delegates to; null when it delegates to none.
        /// </summary>
        public Baker Baker
        {
            get => _baker;
            set => SetProperty(ref _baker, value);
        }

        public ICommand ChangeBakerCommand { get; }

        public ICommand UndelegateCommand { get; }

        public ICommand CloseBottomSheetCommand { get; }

        private async void LoadBakerAsync() => Baker = await _blockchain.GetDelegateAsync(_address.Address);

        private async Task ChangeBakerAsync()
        {
            var bakers = await _blockchain.GetBakersAsync();
            var name = await NavigationService.ActionSheetAsync(
                TranslateExtension.GetString("ChooseBaker"),
                TranslateExtension.GetString("CancelButton"),
                bakers.Select(baker => baker.Name).ToArray());

            // Cancelling the sheet, or picking a name that matches no baker, leaves delegation
            // unchanged. With duplicate names, the first baker listed wins.
            var chosen = bakers.FirstOrDefault(baker => baker.Name == name);
            if (chosen != null)
                await DelegateAsync(chosen);
        }

        private async Task DelegateAsync(Baker baker)
        {
            var popup = new PopupViewModel { ButtonText = TranslateExtension.GetString("OkButton") };
            try
            {
                await _blockchain.DelegateAsync(_address.Address, baker?.Address);
                // Set only after the blockchain call returns, so a failed call keeps the previous
                // baker shown.
                Baker = baker;
                popup.Type = PopupType.Success;
                popup.Title = TranslateExtension.GetString(baker != null ? "DelegationSucceeded" : "UndelegationSucceeded");
                popup.Body = baker != null
                    ? string.Format(TranslateExtension.GetString("DelegatedTo"), baker.Name)
                    : TranslateExtension.GetString("Undelegated");
            }
            catch (Exception exception)
            {
                popup.Type = PopupType.Error;
                popup.Title = TranslateExtension.GetString("DelegationFailed");
                popup.Body = exception.Message;
            }

            await NavigationService.ShowPopupAsync(new CompletionPopup(popup));
        }
    }

    public enum PopupType
    {
        Success,
        Error
    }

    /// <summary>
    /// Plain data for CompletionPopup, filled in before the popup is shown. It raises no property
    /// changes, so edits made after binding are not picked up.
    /// </summary>
    public class PopupViewModel
    {
        public PopupViewModel()
        {
            CancelCommand = new Command(async () => await NavigationService.ClosePopupAsync());
        }

        public PopupType Type { get; set; }

        public string Title { get; set; }

        public string Body { get; set; }

        public string ButtonText { get; set; }

        public ICommand CancelCommand { get; }
    }
}
