/*
 * Lists every collectible currency of the account with a switch for showing it in the portfolio.
 * CollectiblesViewModel builds one CollectibleItemViewModel per collectible, all sharing the
 * shownChanged callback. Each item reads and writes the shown flag through the account rather than
 * holding it, and calls the callback after each real change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Brilenix.Core;
using Brilenix.Wallet.Abstract;
using brilenix.Services;
using brilenix.ViewModels.CollectiblesViewModels;
using Xamarin.Forms;

namespace brilenix.ViewModels.CurrencyViewModels
{
    /// <summary>
    /// Every collectible of the wallet, each shown in the portfolio or not.
    /// </summary>
    public class CollectiblesViewModel : BaseViewModel
    {
        public CollectiblesViewModel(IAccount account, Action shownChanged)
        {
            AllCollectibles = account.Currencies
                .Where(currency => currency.IsCollectible)
                .Select(currency => new CollectibleItemViewModel(account, currency, shownChanged))
                .ToList();
            CloseActionSheetCommand = new Command(async () => await NavigationService.ClosePopupAsync());
        }

        public IReadOnlyList<CollectibleItemViewModel> AllCollectibles { get; }

        public ICommand CloseActionSheetCommand { get; }
    }

    public class CollectibleItemViewModel : BaseViewModel
    {
        private readonly IAccount _account;
        private readonly CurrencyConfig _currency;
        private readonly Action _shownChanged;

        public CollectibleItemViewModel(IAccount account, CurrencyConfig currency, Action shownChanged)
        {
            _account = account;
            _currency = currency;
            _shownChanged = shownChanged;
            CollectibleViewModel = new CollectibleViewModel(account, currency);
            // The toggle goes through the IsSelected setter, so it saves and calls back like a
            // direct set.
            ToggleCommand = new Command(() => IsSelected = !IsSelected);
        }

        public CollectibleViewModel CollectibleViewModel { get; }

        /// <summary>
        /// Shown in the portfolio; a change is saved in the wallet file.
        /// </summary>
        public bool IsSelected
        {
            get => _account.IsCollectibleShown(_currency.Name);
            set
            {
                // Setting the current value does nothing: no save, no notification and no
                // callback.
                if (value == IsSelected)
                    return;

                // The account is written first, so the notification and the callback that follow
                // read the new value through IsSelected.
                _account.SetCollectibleShown(_currency.Name, value);
                OnPropertyChanged();
                _shownChanged();
            }
        }

        public ICommand ToggleCommand { get; }
    }
}
