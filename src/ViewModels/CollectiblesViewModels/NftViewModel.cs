/*
 * Builds the views of collectibles. CollectibleViewModel reads a collectible currency's preview,
 * description and account balance once. NftViewModel finds the running app's account, looks up the
 * token's currency by its symbol, and fills the operations grouped by day and the addresses that
 * hold the token.
 */
using System.Collections.Generic;
using System.Linq;
using Brilenix.Core;
using Brilenix.Wallet.Abstract;
using Brilenix.Wallet.Tzip12;
using Xamarin.Forms;

namespace brilenix.ViewModels.CollectiblesViewModels
{
    public class CollectibleViewModel
    {
        public CollectibleViewModel(IAccount account, CurrencyConfig currency)
        {
            TokenPreview = currency.Preview;
            Name = currency.Description;
            Amount = account.GetBalance(currency.Name);
        }

        public string TokenPreview { get; }

        public string Name { get; }

        public decimal Amount { get; }
    }

    /// <summary>
    /// A collectible of the wallet: its operations by day and the addresses that hold it.
    /// </summary>
    public class NftViewModel : BaseViewModel
    {
        public NftViewModel(Token token)
        {
            Token = token;
            var account = (Application.Current as App)?.Account;
            var currency = account?.GetCurrency(token.Symbol);
            // With no app account or no currency for the symbol, Operations and Addresses keep
            // their empty initial lists.
            if (currency == null)
                return;

            Operations = TezosTokenAccountViewModel.GroupByDay(account.GetOperations(currency.Name), currency);
            // A null TokenBalance counts as 0, so only addresses holding a positive amount are
            // listed.
            Addresses = account.GetAddresses(currency.Name)
                .Where(address => (address.TokenBalance ?? 0) > 0)
                .Select(address => new AddressViewModel(account, address))
                .ToList();
        }

        public Token Token { get; }

        public string Name => Token.Name;

        public IReadOnlyList<Grouping<object>> Operations { get; } = new List<Grouping<object>>();

        public IReadOnlyList<AddressViewModel> Addresses { get; } = new List<AddressViewModel>();
    }
}
